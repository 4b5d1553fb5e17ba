using UnityEngine;

namespace Quest1.Level
{
	/// <summary>
	/// Телепорт в пространстве: переносит персонажа к парному телепорту
	/// </summary>
	public class SpaceTeleport : MonoBehaviour {

		public GameObject PairTeleport;

		/// <summary>
		/// Смещение, которое переносит персонажа к парному телепорту с тем же отступом от него
		/// </summary>
		public static Vector3 GetNewPositionByCurrentTeleport (GameObject teleport, Vector3 characterLocalPosition) {
			SpaceTeleport current = teleport.GetComponent<SpaceTeleport>();
			if (current == null || current.PairTeleport == null) return Vector3.zero;

			Vector3 offsetFromPortal = characterLocalPosition - teleport.transform.position;
			return current.PairTeleport.transform.position + offsetFromPortal - characterLocalPosition;
		}
	}
}
