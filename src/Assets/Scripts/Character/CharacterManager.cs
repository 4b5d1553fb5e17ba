/*
 * Registers the "character" source with a resource download manager and answers character queries
 * from it. Availability is stored as the resource's cost parameter: zero means unlocked, and any
 * change in the coin total unlocks each character whose cost fits CoinsOverallCount. The current
 * character ID lives in PlayerPrefs. CharacterData reads parameters and loads textures on demand
 * through the manager, while ShortCharacterData starts with only the purchase icon. Init must
 * store a manager before the other methods are called, since they all use it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quest1.Character
{
	public class CharacterManager {
		public const string SOURCE = "character";
		public const string DEFAULT_CHARACTER_ID = "1";
		public const string COST = "cost";

		/// <summary>
		/// Splits a class prefix from the rest of an ID: "2_red" has the class prefix "2_".
		/// </summary>
		public const char CLASS_DELIMITER = '_';

		private global::Common.Managers.ResourceDownloadManagerUnity resourceDownloadManagerUnity;

		public void Init(global::Common.Managers.ResourceDownloadManagerUnity resMan) {
			if (resMan == null) return;
			// Returns early if the source is already registered, leaving this instance's manager
			// field and coin subscription unset.
			if (resMan.GetSourceInfo(SOURCE) != null) return; // уже добавляли
			resourceDownloadManagerUnity = resMan;
			Debug.Log("Initialize CharacterManager");
			global::Common.Managers.ResourceDownloadManager.SourceInfo info = new global::Common.Managers.ResourceDownloadManager.SourceInfo();
			info.fileTemplate = "character_*.json";
			info.localInitialFolder = "Characters";
			// Downloaded files go under persistentDataPath/Characters; the initial ones come from
			// the "Characters" folder.
			info.localDownloadFolder = Application.persistentDataPath + "/Characters";
			info.name = SOURCE;
			
			info.remoteFolderUri = "http://content.example/arcada/Character";
			
			resMan.AddSource(info);

			CommonEvents.OverallCoinsChangedEvent += OverallCoinsChangedHandler;
		}
		protected void OverallCoinsChangedHandler () {
			// With 150 coins, a character costing 100 is unlocked and one costing 200 stays
			// locked. Unlocking writes cost 0, so the character stays available even if coins
			// later drop.
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDs(SOURCE);
			foreach (string id in ids) {
				if (!IsCharacterAvailable(id)) {
					CharacterData character = GetCharacterData(id);
					if (character.Cost <= ResourceManagerBehaviour.levelManager.CoinsOverallCount) SetCharacterAvailable(id);
				}
			}
		}


		public void SetCurrentCharacterID (string id) {
			PlayerPrefs.SetString("character_cur", id);
			PlayerPrefs.Save();
			// Selecting a character also unlocks it.
			SetCharacterAvailable(id);
		}
		public void SetCharacterAvailable (string id) {
			// Zero is the unlock marker and overwrites the stored price.
			resourceDownloadManagerUnity.SetResourceParamLong(SOURCE, id, COST, 0L);
		}
		public bool IsCharacterAvailable (string id) {
			long cost = 0;
			// A missing cost parameter counts as locked.
			if (!resourceDownloadManagerUnity.TryGetResourceParamLong(SOURCE, id, COST, out cost)) return false;
			return (cost == 0);
		}
		public string GetCurrentCharacterID () {
			string id = PlayerPrefs.GetString("character_cur");
			// An empty preference, which is what PlayerPrefs returns for an unset key, falls back
			// to "1".
			if (id != null && id.Length > 0) return id;
			return DEFAULT_CHARACTER_ID;
		}
		
		public CharacterData GetCurrentCharacterData () {
			string id = GetCurrentCharacterID();
			// Only requests for the current character pass cacheTextures as true.
			return GetCharacterData (id, true);
		}
		public ShortCharacterData GetCurrentShortCharacterData () {
			string id = GetCurrentCharacterID();
			return GetShortCharacterData (id, true);
		}

		public CharacterData GetCharacterData (string id) {
			return GetCharacterData (id, false);
		}
		protected CharacterData GetCharacterData (string id, bool cacheTextures) {
			return GetCharacterData (id, cacheTextures, resourceDownloadManagerUnity);

		}
		public ShortCharacterData GetShortCharacterData (string id) {
			return GetShortCharacterData (id, false);
		}
		protected ShortCharacterData GetShortCharacterData (string id, bool cacheTextures) {
			return GetShortCharacterData (id, cacheTextures, resourceDownloadManagerUnity);
		}

		protected CharacterData GetCharacterData (string id, bool cacheTextures, global::Common.Managers.ResourceDownloadManagerUnity resMan) {
			if (resMan == null) return null;
			return new CharacterData (
				id,
				resMan.CreateAllTextures (SOURCE, id, cacheTextures),
				resMan
			);
		}
		protected ShortCharacterData GetShortCharacterData (string id, bool cacheTextures, global::Common.Managers.ResourceDownloadManagerUnity resMan) {
			if (resMan == null) return null;
			
			// Loads only the "purchase_image" texture.
			Texture2D icon = resMan.CreateTexture(SOURCE, id, "purchase_image", cacheTextures);
			
			return new ShortCharacterData (
				id,
				icon,
				resMan
			);
		}

		public List<CharacterData> GetAllCharactersData () {
			List<CharacterData> characters = new List<CharacterData>();
			// Uses every resource ID, while the Available and Class methods use
			// GetResourcesIDsWithAllImages instead.
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDs(SOURCE);
			foreach (string id in ids) {
				characters.Add(GetCharacterData(id));
			}
			return characters;
		}
		public List<ShortCharacterData> GetAllShortCharactersData () {
			List<ShortCharacterData> characters = new List<ShortCharacterData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDs(SOURCE);
			foreach (string id in ids) {
				characters.Add(GetShortCharacterData(id));
			}
			return characters;
		}
		public List<CharacterData> GetAvailableCharactersData () {
			List<CharacterData> characters = new List<CharacterData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach (string id in ids) {
				if (IsCharacterAvailable (id)) characters.Add(GetCharacterData(id));
			}
			return characters;
		}
		public List<ShortCharacterData> GetAvailableShortCharactersData () {
			List<ShortCharacterData> characters = new List<ShortCharacterData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach (string id in ids) {
				if (IsCharacterAvailable (id)) characters.Add(GetShortCharacterData(id));
			}
			return characters;
		}

		public List<CharacterData> GetCurrentCharacterClassCharactersData () {
			List<CharacterData> characters = new List<CharacterData>();
			string currentId = GetCurrentCharacterID();
			int idx = currentId.IndexOf(CLASS_DELIMITER);
			// IDs with no '_' or starting with it give an empty list, so the default "1" matches
			// nothing.
			if (idx > 0) {
				// The prefix keeps the delimiter, so "2_" does not match "20_a".
				string classPrefix = currentId.Substring(0, idx+1);
				List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
				foreach (string id in ids) {
					if (id.StartsWith(classPrefix)) characters.Add(GetCharacterData(id));
				}
			}
			return characters;
		}
		public List<ShortCharacterData> GetCurrentCharacterClassShortCharactersData () {
			List<ShortCharacterData> characters = new List<ShortCharacterData>();
			string currentId = GetCurrentCharacterID();
			int idx = currentId.IndexOf(CLASS_DELIMITER);
			if (idx > 0) {
				string classPrefix = currentId.Substring(0, idx+1);
				List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
				foreach (string id in ids) {
					if (id.StartsWith(classPrefix)) characters.Add(GetShortCharacterData(id));
				}
			}
			return characters;
		}


		public List<string> GetAllCharactersIDs () {
			// Unlike GetAllCharactersData, this uses GetResourcesIDsWithAllImages.
			return resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
		}
		public List<string> GetAvailableCharactersIDs () {
			List<string> characters = new List<string>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach (string id in ids) {
				if (IsCharacterAvailable (id)) characters.Add(id);
			}
			return characters;
		}
		public List<string> GetCurrentCharacterClassIDs () {
			List<string> idsList = new List<string>();
			string currentId = GetCurrentCharacterID();
			int idx = currentId.IndexOf(CLASS_DELIMITER);
			if (idx > 0) {
				string classPrefix = currentId.Substring(0, idx+1);
				List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
				foreach (string id in ids) {
					if (id.StartsWith(classPrefix)) idsList.Add(id);
				}
			}
			return idsList;
		}

		public class CharacterData {
			protected string _id;

			protected Dictionary<string, Texture2D> _textures;
			protected global::Common.Managers.ResourceDownloadManagerUnity _resMan;

			public CharacterData(string id, Dictionary<string, Texture2D> textures, global::Common.Managers.ResourceDownloadManagerUnity resMan) {
				_id = id;
				_textures = textures;
				_resMan = resMan;
			}
			
			public string Id { get { return _id; } }

			public Texture2D GetTexture (string name) {
				if (_textures != null) {
					if (_textures.ContainsKey(name)) return _textures[name];
				}
				// A texture not yet held is loaded without caching and stored on first use; a null
				// result is not stored, so the next call tries again.
				Texture2D t = _resMan.CreateTexture(SOURCE, _id, name, false);
				if (t != null) {
					if (_textures == null) {
						_textures = new Dictionary<string, Texture2D>();
					}
					_textures[name] = t;
				}
				return t;
			}

			public T GetValue<T> (string path, T defaultValue) {
			    return _resMan.GetResourceParamValue<T>(SOURCE, _id, path, defaultValue);
			}
		
			public void SetValue<T> (string path, T value) {
				_resMan.SetResourceParam(SOURCE, _id, path, value);
			}

			public bool IsAvailable { get { 
				// Cost defaults to 0, so a character with no cost parameter reports available here
				// even though IsCharacterAvailable treats it as locked.
				return (Cost == 0);
			} }

			public long Cost { get {
				return GetValue<long>(COST, 0);
			} }

			public string Name { get {
				return GetValue<string>("name", string.Empty);
			} }
		}
		public class ShortCharacterData : CharacterData {
			protected Texture2D _icon;

			public ShortCharacterData(string id, Texture2D icon, global::Common.Managers.ResourceDownloadManagerUnity resMan)
				: base (id, null, resMan)
			{
				// The base constructor gets null, so the dictionary is built here with the icon.
				// GetTexture("purchase_image") then returns the icon without reloading it, even
				// when the icon is null.
				_textures = new Dictionary<string, Texture2D>();
				_textures["purchase_image"] = icon;
				_icon = icon;
			}

			public Texture2D Icon { get {return _icon;} }
		}		
	}
}
