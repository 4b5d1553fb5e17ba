/*
 * Registers the "location" resource source and gives typed access to it. The current location id
 * is stored in PlayerPrefs. A location counts as available when its "cost" resource value is 0.
 * LocationData objects read values and textures through the resource manager. Init must run first,
 * because every other method goes through the stored manager.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Managers;
using Quest1;

namespace Quest1.Location
{
	public class LocationManager {

		public const string SOURCE = "location";
		public const string DEFAULT_LOCATION_ID = "1";

		public const string COST = "cost";
		
		private ResourceDownloadManagerUnity resourceDownloadManagerUnity;
		
		public LocationManager() {	}
		
		public void Init(ResourceDownloadManagerUnity resMan)
		{
			// Registering only once means that calling Init again adds no duplicate source.
			if (resMan == null || resMan.GetSourceInfo(SOURCE) != null)
			{
				return;
			}
			resourceDownloadManagerUnity = resMan;
			Debug.Log("Initialize LocationManager");
			ResourceDownloadManager.SourceInfo info = new ResourceDownloadManager.SourceInfo();
			// Location files match location_*.json. They come first from the Locations resources
			// folder, and downloads are stored under persistentDataPath/Locations.
			info.fileTemplate = "location_*.json"; 
			info.localInitialFolder = "Locations";
			info.localDownloadFolder = Application.persistentDataPath + "/Locations";
			info.name = SOURCE;
			info.remoteFolderUri = "http://content-host.example/quest1/Location";
			
			resMan.AddSource(info);
		}
		
		/// <summary>
		/// Choosing a location also makes it available by setting its cost to 0.
		/// </summary>
		public void SetCurrentLocationID(string id)
		{
			PlayerPrefs.SetString("location_cur", id);
			PlayerPrefs.Save();
			SetLocationAvailable(id);

		}
		
		public void SetLocationAvailable(string id)
		{
			resourceDownloadManagerUnity.SetResourceParamLong(SOURCE, id, COST, 0);
		}
		
		/// <summary>
		/// A location with no cost value is unavailable. For example, a cost of 150 gives false,
		/// and after SetLocationAvailable the cost is 0, so the result is true.
		/// </summary>
		public bool IsLocationAvailable(string id)
		{
			long cost = 0;
			if (resourceDownloadManagerUnity.TryGetResourceParamLong(
				SOURCE, id, COST, out cost))
			{
				return cost == 0;
			}
			return false;
		}

		public string GetCurrentLocationID()
		{
			// PlayerPrefs returns "" for a missing key, so the result falls back to location "1".
			string id = PlayerPrefs.GetString("location_cur");
			if (id != null && id.Length>0)
			{
				return id;
			}
			return DEFAULT_LOCATION_ID;
		}
		
		/// <summary>
		/// Only the current-location getters ask for cached textures. The public
		/// GetLocationData(id) passes false.
		/// </summary>
		public LocationData GetCurrentLocationData()
		{
			string id = GetCurrentLocationID();
			return GetLocationData(id, true);
		}
		
		public ShortLocationData GetCurrentShortLocationData()
		{
			string id = GetCurrentLocationID();
			return GetShortLocationData(id, true);
		}
		
		public LocationData GetLocationData(string id) 
		{
			return GetLocationData(id, false, resourceDownloadManagerUnity);
		}
		
		protected LocationData GetLocationData(string id, bool cacheTextures)
		{
			return GetLocationData(id, cacheTextures, resourceDownloadManagerUnity);
		}
		
		public ShortLocationData GetShortLocationData(string id) 
		{
			return GetShortLocationData(id, false, resourceDownloadManagerUnity);
		}

		protected ShortLocationData GetShortLocationData(string id, bool cacheTextures)
		{
			return GetShortLocationData(id, cacheTextures, resourceDownloadManagerUnity);
		}
		
		protected LocationData GetLocationData(string id, 
			bool cacheTextures, ResourceDownloadManagerUnity resMan)
		{
			if (resMan == null)
			{				
				return null;
			}
			
			// All of the location's textures are loaded up front.
			return new LocationData(id, 
				resMan.CreateAllTextures(SOURCE, id, cacheTextures), resMan);
		}
		
		protected ShortLocationData GetShortLocationData(string id, 
			bool cacheTextures, ResourceDownloadManagerUnity resMan)
		{
			if (resMan == null)
			{
				return null;
			}
			
			// The short form loads only the "icon" texture.
			Texture2D icon = resMan.CreateTexture(SOURCE, id, "icon", cacheTextures);
			return new ShortLocationData(id, icon, resMan);
		}
		
		public List<LocationData> GetAllLocationsData()
		{
			List<LocationData> res = new List<LocationData>();
			// Only ids whose images are all present are listed. The same list is used by every
			// getter below.
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach(string id in ids) {
				res.Add(GetLocationData(id));
			}
			return res;
		}
		
		public List<ShortLocationData> GetAllShortLocationsData()
		{
			List<ShortLocationData> res = new List<ShortLocationData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach(string id in ids) { 
				res.Add(GetShortLocationData(id));
			}
			return res;
		}
		
		public List<LocationData> GetAvailableLocationsData()
		{
			List<LocationData> res = new List<LocationData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach(string id in ids) {
				if (IsLocationAvailable(id)) {
					res.Add(GetLocationData(id));
				}
			}
			return res;
		}

		public List<ShortLocationData> GetAvailableShortLocationsData()
		{
			List<ShortLocationData> res = new List<ShortLocationData>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach(string id in ids) { 
				if (IsLocationAvailable(id)) {
					res.Add(GetShortLocationData(id));
				}
			}
			return res;
		}
		
		public List<string> GetAllLocationsIDs() {
			return resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
		}
		
		public List<string> GetAvailableLocationsIDs() {
			List<string> res = new List<string>();
			List<string> ids = resourceDownloadManagerUnity.GetResourcesIDsWithAllImages(SOURCE);
			foreach(string id in ids) {
				if (IsLocationAvailable(id)) {
					res.Add(id);
				}
			}
			return res;
		}

		/// <summary>
		/// A view of one location's resource values, with a texture cache that fills as textures
		/// are requested.
		/// </summary>
		public class LocationData {
			protected string _id;
			protected Dictionary<string, Texture2D> _textures;
			protected ResourceDownloadManagerUnity _resMan;
			
			public LocationData(string id, Dictionary<string, Texture2D> textures, ResourceDownloadManagerUnity resMan) {
				_id = id;
				_textures = textures;
				_resMan = resMan;
			}

			public string Id {
				get { return _id;}
			}

			/// <summary>
			/// The cache is checked first, and the texture is loaded only on a miss. A null result
			/// is not stored, so the next call tries to load it again.
			/// </summary>
			public Texture2D GetTexture (string name) {
				if (_textures != null && _textures.ContainsKey(name)) {
					return _textures[name];
				}
				Texture2D tex = _resMan.CreateTexture(SOURCE, _id, name, false);
				if (tex != null) {
					if (_textures == null) { 
						_textures = new Dictionary<string, Texture2D>();
					}
					_textures[name] = tex;
				}
				return tex;
			}

			/// <summary>
			/// The path, such as "field/cells", and the default are passed to the resource manager
			/// for this location.
			/// </summary>
			public T GetValue<T> ( string path, T defaultValue ) {
				return _resMan.GetResourceParamValue<T>(SOURCE, _id, path, defaultValue);
			}

			public void SetValue<T> ( string path, T value ) {
				_resMan.SetResourceParam(SOURCE, _id, path, value);
			}

			public long Cost {
				get { 
					return GetValue<long>(COST, 0);
				}
			}
		}

		/// <summary>
		/// The cache is seeded with the icon, so GetTexture("icon") never loads it again, even when
		/// the icon is null.
		/// </summary>
		public class ShortLocationData : LocationData {
			protected Texture2D _icon;
			
			public ShortLocationData( string id, Texture2D icon, ResourceDownloadManagerUnity resMan ) 
				: base (id, null, resMan) {
				_textures = new Dictionary<string, Texture2D>();
				_textures["icon"] = icon;
				_icon = icon;
			}
			
			public Texture2D Icon {
				get { return _icon; }
			}
		}
	}
}
