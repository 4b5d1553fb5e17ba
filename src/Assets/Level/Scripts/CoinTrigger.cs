using UnityEngine;

namespace Quest1.Level
{
	/// <summary>
	/// Монетка на уровне: считает себя созданной при старте и взятой, когда в нее вошел игрок.
	/// Счетчики - только текущего уровня: при уничтожении монетка их возвращает
	/// </summary>
	public class CoinTrigger : MonoBehaviour {

		public static int CoinOnLevelCreatedCount;
		public static int CoinOnLevelTriggedCount;

		private bool created;
		private bool trigged;

		void Start () {
			created = true;
			CoinOnLevelCreatedCount++;
		}

		private void OnTriggerEnter (Collider otherObj) {
			if (trigged || !otherObj.gameObject.CompareTag("Player")) return;

			trigged = true;
			CoinOnLevelTriggedCount++;
			CommonEvents.OnCoinTrigger();
			gameObject.SetActive(false);
		}

		void OnDestroy () {
			if (created) CoinOnLevelCreatedCount--;
			if (trigged) CoinOnLevelTriggedCount--;
		}
	}
}
