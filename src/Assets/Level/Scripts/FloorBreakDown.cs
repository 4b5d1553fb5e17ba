using UnityEngine;

namespace Quest1.Level
{
	/// <summary>
	/// Плитка пола, которая рушится через заданное время (выключенная не рушится)
	/// </summary>
	public class FloorBreakDown : MonoBehaviour {

		private float timeToBreak;
		private bool breaking;

		public void StartFloorBreak (float delay) {
			timeToBreak = delay;
			breaking = true;
		}

		void Update () {
			if (!breaking) return;
			timeToBreak -= Time.deltaTime;
			if (timeToBreak > 0) return;

			breaking = false;
			CommonEvents.OnFloorTileBreak();
			gameObject.SetActive(false);
		}
	}
}
