/*
 * Registers the level configs as a download source and keeps per-player level state in
 * PlayerPrefs: the current level, whether each level was completed, and the best coins taken on
 * it. Level ids have the form "<chapter>_<number>". Ids starting with "day" are daily levels,
 * which open by the "date" in their config. Init subscribes to the Teleport event. On that event,
 * LevelCompletedHandler records the result, hands score and time to the GUI counters, flags
 * chapters that have just become affordable and raises the overall coins event. Init must run
 * before any other method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Common.Managers;
using Quest1.GUI;

namespace Quest1.Level
{
	public class LevelManager {
		public const string SOURCE = "level";
		public const string DEFAULT_LEVEL_ID = "1_1";
		public const string DayLevelChapterPrefix = "day";
		public const string COINS = "coins";
		public const string DATE = "date";

		public const char NUMBER_DELIMITER = '_';

		// прохождение и лучшие монеты храним в PlayerPrefs: конфиги уровней перечитываются при каждом запуске
		private const string COMPLETED_PREFIX = "level_completed_";
		private const string COINS_PREFIX = "level_coins_";

		private ResourceDownloadManagerUnity resourceDownloadManagerUnity;

		public void Init(ResourceDownloadManagerUnity resMan) {
			if (resMan == null) return;
			if (resMan.GetSourceInfo(SOURCE) != null) return; // уже добавляли
			resourceDownloadManagerUnity = resMan;
			Debug.Log("Initialize LevelManager");
			ResourceDownloadManager.SourceInfo info = new ResourceDownloadManager.SourceInfo();
			info.fileTemplate = "level_*.json";
			info.localInitialFolder = "Levels";
			info.localDownloadFolder = Application.persistentDataPath + "/Levels";
			info.name = SOURCE;

			info.remoteFolderUri = "http://content-host.example/quest1/Level";

			resMan.AddSource(info);

			// Because of the early return above, a second Init with the same resource manager does
			// not subscribe the handler a second time.
			CommonEvents.Teleport += LevelCompletedHandler;
		}

		// уровень пройден: запоминаем прохождение и лучшие монеты, открываем персонажей и главы
		protected void LevelCompletedHandler () {
			string id = GetCurrentLevelID();
			// This is read before anything is written, so the comparison below can see whether the
			// new best result raised the total.
			long coinsBefore = CoinsOverallCount;
			int coins = CoinTrigger.CoinOnLevelTriggedCount;

			PlayerPrefs.SetInt(COMPLETED_PREFIX + id, 1);
			// Only a better result is stored. If the stored value is 3, taking 2 leaves it at 3,
			// while taking 5 stores 5 and raises the overall count by 2.
			if (coins > PlayerPrefs.GetInt(COINS_PREFIX + id)) PlayerPrefs.SetInt(COINS_PREFIX + id, coins);

			LevelCompleteScore.Score = coins;
			LevelCompleteTime.GameSeconds = (int)Time.timeSinceLevelLoad;

			bool coinsChanged = CoinsOverallCount > coinsBefore;
			if (coinsChanged) {
				foreach (ChapterManager.ChapterData chapter in ResourceManagerBehaviour.chapterManager.GetAllChaptersData()) {
					// Flags chapters that were unaffordable before and are affordable now. With 10
					// coins before and 12 after, a chapter costing 12 is flagged, one costing 10
					// is not, and one costing 15 is not.
					if (chapter.Cost > coinsBefore && chapter.Available) {
						PlayerPrefs.SetInt("NewChapterAvailable", 1);
						PlayerPrefs.SetInt("NewChapterAvailable_menu", 1);
					}
				}
			}
			// One Save call covers every write above. The event fires after it, so listeners read
			// the stored values.
			PlayerPrefs.Save();

			if (coinsChanged) CommonEvents.OnOverallCoinsChanged();
		}


		public void SetCurrentLevelID (string id) {
			PlayerPrefs.SetString("level_cur", id);
			PlayerPrefs.Save();
		}
		public string GetCurrentLevelID () {
			string id = PlayerPrefs.GetString("level_cur");
			if (id != null && id.Length > 0) return id;
			return DEFAULT_LEVEL_ID;
		}
		public LevelData GetCurrentLevelData () {
			return GetLevelData(GetCurrentLevelID());
		}
		public LevelData GetLevelData (string id) {
			if (id == null || !resourceDownloadManagerUnity.GetResourcesIDs(SOURCE).Contains(id)) return null;
			return new LevelData(id, resourceDownloadManagerUnity);
		}

		public static int GetLevelNumber (string id) {
			int number = 0;
			// Takes the text after the last '_'. "2_7" gives 7. Text that does not parse leaves 0,
			// because TryParse writes 0 on failure, so "day" gives 0. An id with no '_' is parsed
			// whole.
			int.TryParse(id.Substring(id.LastIndexOf(NUMBER_DELIMITER) + 1), out number);
			return number;
		}
		public string GetNextLevelID () {
			string id = GetCurrentLevelID();
			// "1_9" gives "1_10". The method does not check that this level exists.
			return id.Substring(0, id.LastIndexOf(NUMBER_DELIMITER) + 1) + (GetLevelNumber(id) + 1);
		}

		public bool IsLevelCompleted (string id) {
			return PlayerPrefs.GetInt(COMPLETED_PREFIX + id) == 1;
		}
		public bool IsLevelAvailable (string id) {
			if (GetLevelData(id) == null) return false;
			if (id.StartsWith(DayLevelChapterPrefix)) {
				DateTime date;
				// Compares against the local date, so a daily level opens at local midnight of its
				// date. A missing or malformed date keeps the level locked.
				return TryGetLevelDate(id, out date) && date <= DateTime.Now.Date;
			}
			string chapterId = id.Substring(0, id.LastIndexOf(NUMBER_DELIMITER));
			int number = GetLevelNumber(id);
			// The first level of a chapter depends on the chapter's cost. Each later level needs
			// the one before it, so "2_3" opens once "2_2" is completed.
			if (number == 1) return ResourceManagerBehaviour.chapterManager.IsChapterAvailable(chapterId);
			return IsLevelCompleted(chapterId + NUMBER_DELIMITER + (number - 1));
		}

		protected bool TryGetLevelDate (string id, out DateTime date) {
			string value = resourceDownloadManagerUnity.GetResourceParamValue<string>(SOURCE, id, DATE, null);
			// A missing "date" value is null, and TryParseExact returns false for it. Only the
			// exact form yyyy-MM-dd is accepted.
			return DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
		}
		public Dictionary<DateTime, string> GetLevelsByMonthIDs (DateTime month) {
			Dictionary<DateTime, string> levels = new Dictionary<DateTime, string>();
			foreach (string id in resourceDownloadManagerUnity.GetResourcesIDs(SOURCE)) {
				DateTime date;
				if (id.StartsWith(DayLevelChapterPrefix) && TryGetLevelDate(id, out date) && date.Year == month.Year && date.Month == month.Month) {
					// Only the year and month of the argument are used. If two daily levels have
					// the same date, the later id in config order replaces the earlier.
					levels[date] = id;
				}
			}
			return levels;
		}

		public List<LevelData> GetChapterLevelsData (string chapterId) {
			List<LevelData> levels = new List<LevelData>();
			foreach (string id in resourceDownloadManagerUnity.GetResourcesIDs(SOURCE)) {
				// The delimiter in the prefix keeps chapter "1" from matching ids like "10_2".
				if (id.StartsWith(chapterId + NUMBER_DELIMITER)) levels.Add(new LevelData(id, resourceDownloadManagerUnity));
			}
			return levels;
		}

		/// <summary>
		/// Recomputed on every access from PlayerPrefs, once for each level id.
		/// </summary>
		public long CoinsOverallCount { get {
			long coins = 0;
			foreach (string id in resourceDownloadManagerUnity.GetResourcesIDs(SOURCE)) {
				coins += new LevelData(id, resourceDownloadManagerUnity).CoinsUserMaxCount;
			}
			return coins;
		} }

		public class LevelData {
			protected string _id;
			protected ResourceDownloadManagerUnity _resMan;

			public LevelData(string id, ResourceDownloadManagerUnity resMan) {
				_id = id;
				_resMan = resMan;
			}

			public string Id { get { return _id; } }

			public T GetValue<T> (string path, T defaultValue) {
				return _resMan.GetResourceParamValue<T>(SOURCE, _id, path, defaultValue);
			}

			public long CoinsCount { get {
				return GetValue<long>(COINS, 0);
			} }

			public long CoinsUserMaxCount { get {
				// PlayerPrefs returns 0 for a missing key, so a level never completed adds nothing
				// to the totals.
				return PlayerPrefs.GetInt(COINS_PREFIX + _id);
			} }

			public bool Completed { get {
				return PlayerPrefs.GetInt(COMPLETED_PREFIX + _id) == 1;
			} }
		}
	}
}
