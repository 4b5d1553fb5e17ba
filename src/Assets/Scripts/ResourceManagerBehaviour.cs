using UnityEngine;
using Common.Managers;
using Quest1.Character;
using Quest1.Level;
using Quest1.Location;

namespace Quest1
{
	/// <summary>
	/// Стартовый объект: один раз на всю игру создает менеджер ресурсов и менеджеры глав, уровней,
	/// персонажей и локаций; каждый кадр забирает скачанные новые конфиги
	/// </summary>
	public class ResourceManagerBehaviour : MonoBehaviour {

		// первая проверка новых конфигов через 10 секунд, потом раз в 5 минут
		private const int CHECK_CONFIG_DELAY = 10000;
		private const int CHECK_CONFIG_PERIOD = 300000;

		public static ResourceDownloadManagerUnity resourceManager;
		public static ChapterManager chapterManager;
		public static LevelManager levelManager;
		public static CharacterManager characterManager;
		public static LocationManager locationManager;

		void Awake () {
			if (resourceManager != null) return; // уже создали в прошлых сценах

			resourceManager = new ResourceDownloadManagerUnity();

			chapterManager = new ChapterManager();
			chapterManager.Init(resourceManager);
			levelManager = new LevelManager();
			levelManager.Init(resourceManager);
			characterManager = new CharacterManager();
			characterManager.Init(resourceManager);
			locationManager = new LocationManager();
			locationManager.Init(resourceManager);

			resourceManager.StartToCheckNewConfig(CHECK_CONFIG_DELAY, CHECK_CONFIG_PERIOD);
		}

		void Update () {
			resourceManager.ReadNewConfigIfDownloaded(null, null);
		}
	}
}
