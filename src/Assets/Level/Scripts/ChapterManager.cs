/*
 * Registers the chapter configs as a download source and answers questions about chapters, keeping
 * the current chapter id in PlayerPrefs. Init must run first, because every other method reads
 * through the resource manager it stores. ChapterData is a thin view that reads the config or the
 * level results again on each property access. Coin totals and availability come from the static
 * levelManager, so it must be set up too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.Managers;

namespace Quest1.Level
{
	public class ChapterManager {
		public const string SOURCE = "chapter";
		public const string DEFAULT_CHAPTER_ID = "1";
		public const string COST = "cost";

		private ResourceDownloadManagerUnity resourceDownloadManagerUnity;

		public void Init(ResourceDownloadManagerUnity resMan) {
			if (resMan == null) return;
			// If the source is already registered, the method returns early, so a repeated call
			// adds no second source.
			if (resMan.GetSourceInfo(SOURCE) != null) return; // уже добавляли
			resourceDownloadManagerUnity = resMan;
			Debug.Log("Initialize ChapterManager");
			ResourceDownloadManager.SourceInfo info = new ResourceDownloadManager.SourceInfo();
			info.fileTemplate = "chapter_*.json";
			info.localInitialFolder = "Chapters";
			info.localDownloadFolder = Application.persistentDataPath + "/Chapters";
			info.name = SOURCE;

			info.remoteFolderUri = "http://content-host.example/quest1/Chapter";

			resMan.AddSource(info);
		}


		public void SetCurrentChapterID (string id) {
			PlayerPrefs.SetString("chapter_cur", id);
			PlayerPrefs.Save();
		}
		public string GetCurrentChapterID () {
			string id = PlayerPrefs.GetString("chapter_cur");
			// PlayerPrefs returns an empty string for a missing key, so a player who never chose a
			// chapter gets chapter "1".
			if (id != null && id.Length > 0) return id;
			return DEFAULT_CHAPTER_ID;
		}
		public ChapterData GetCurrentChapterData () {
			return GetChapterData(GetCurrentChapterID());
		}
		public ChapterData GetChapterData (string id) {
			// Ids that are not among the loaded chapter configs give null, and so does a null id.
			// Each call looks the id up in the list again.
			if (id == null || !resourceDownloadManagerUnity.GetResourcesIDs(SOURCE).Contains(id)) return null;
			return new ChapterData(id, resourceDownloadManagerUnity);
		}

		// в порядке конфигов; глава ежедневных уровней - последняя
		public List<ChapterData> GetAllChaptersData () {
			List<ChapterData> chapters = new List<ChapterData>();
			foreach (string id in resourceDownloadManagerUnity.GetResourcesIDs(SOURCE)) {
				chapters.Add(GetChapterData(id));
			}
			return chapters;
		}

		public bool IsChapterAvailable (string id) {
			ChapterData chapter = GetChapterData(id);
			return chapter != null && chapter.Available;
		}
		public bool IsNextChapterAvaliable () {
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDs(SOURCE);
			// IndexOf gives -1 for an unknown current id, which makes next 0 and the result false.
			// For example, with ids "1", "2", "day" and current "2", next is 2 and points at the
			// day chapter, so the result is false.
			int next = ids.IndexOf(GetCurrentChapterID()) + 1;
			return next > 0 && next < ids.Count && ids[next] != LevelManager.DayLevelChapterPrefix && IsChapterAvailable(ids[next]);
		}
		public bool IsLastLevelInCurrentChapter (string levelId) {
			int lastNumber = 0;
			foreach (LevelManager.LevelData level in ResourceManagerBehaviour.levelManager.GetChapterLevelsData(GetCurrentChapterID())) {
				// Takes the highest level number, not the count. For levels 1_1, 1_2 and 1_10 the
				// result is 10, and only "1_10" matches. A chapter with no levels gives 0, which
				// compares against "<chapter>_0".
				lastNumber = Math.Max(lastNumber, LevelManager.GetLevelNumber(level.Id));
			}
			return levelId == GetChapterLevelID(GetCurrentChapterID(), lastNumber.ToString());
		}

		public string GetChapterLevelID (string chapterId, string level) {
			// For example, chapter "2" and level "3" give "2_3".
			return chapterId + LevelManager.NUMBER_DELIMITER + level;
		}

		public class ChapterData {
			protected string _id;
			protected ResourceDownloadManagerUnity _resMan;

			public ChapterData(string id, ResourceDownloadManagerUnity resMan) {
				_id = id;
				_resMan = resMan;
			}

			public string Id { get { return _id; } }

			public T GetValue<T> (string path, T defaultValue) {
				return _resMan.GetResourceParamValue<T>(SOURCE, _id, path, defaultValue);
			}

			/// <summary>
			/// A config without "cost" gives 0. Such a chapter is available whenever the overall
			/// coin count is not negative.
			/// </summary>
			public long Cost { get {
				return GetValue<long>(COST, 0);
			} }

			public bool Available { get {
				// Compares against the best coins collected over all levels of all chapters, not
				// only this one.
				return Cost <= ResourceManagerBehaviour.levelManager.CoinsOverallCount;
			} }

			/// <summary>
			/// Sums the coins placed in the configs of this chapter's levels, which is the most the
			/// player can collect here.
			/// </summary>
			public long CoinsCount { get {
				long coins = 0;
				foreach (LevelManager.LevelData level in ResourceManagerBehaviour.levelManager.GetChapterLevelsData(_id)) {
					coins += level.CoinsCount;
				}
				return coins;
			} }

			/// <summary>
			/// Sums the player's best stored result per level, so it never counts the same level
			/// twice.
			/// </summary>
			public long CoinsUserMaxCount { get {
				long coins = 0;
				foreach (LevelManager.LevelData level in ResourceManagerBehaviour.levelManager.GetChapterLevelsData(_id)) {
					coins += level.CoinsUserMaxCount;
				}
				return coins;
			} }
		}
	}
}
