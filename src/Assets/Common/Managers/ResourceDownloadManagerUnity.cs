/*
 * Binds the resource manager's hooks to Unity: PlayerPrefs stores an install marker, the object id
 * recorded for each config path and a JSON copy of every object, Resources supplies bundled
 * initial files, and a Unity-specific downloader fetches images. It also turns the recorded image
 * paths into Texture2D objects, looking first in an optional path-keyed cache, then in Resources
 * for paths under the initial folder, then on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Common.Utils.MiniJSON;



namespace Common.Managers
{

	public class ResourceDownloadManagerUnity : ResourceDownloadManager
	{
		#region KEY_CONSTANTS
		
		protected const string PREFS_PREFIX = "RES_CONFIG_CACHE_";
		protected const string PREFS_OBJ_PREFIX = "OBJ_PARAMS_CACHE_";

		#endregion

		#region PROTECTED_FIELDS
		
		protected Dictionary<string, Texture2D> _texturesCache = new Dictionary<string, Texture2D> ();
		
		#endregion // PROTECTED_FIELDS

		
		#region DEFAULT_CONSTRUCTOR
		
		public ResourceDownloadManagerUnity () : base ()
		{
			// The marker key is written at once, so only the first instance created after install
			// sees true.
			_isFirstRunAfterInstall = ! PlayerPrefs.HasKey("ResourceDownloadManagerUnityInstalled");
			PlayerPrefs.SetInt ("ResourceDownloadManagerUnityInstalled", 1);
			PlayerPrefs.Save();
		}
		
		#endregion // DEFAULT_CONSTRUCTOR

		
		#region PROPERTIES
		
		public override FileDownloadManager ImageDownloader {
			get {
				if (_downloader == null)
					_downloader = new FileDownloadManagerUnity();
				
				return _downloader;
			}
		}
		
		#endregion // PROPERTIES
		
		
	
		#region UNITY_DOWNLOAD_VARIANTS

		protected override string ReadFileContent (string path)
		{
			try
			{
				// Resources.Load takes a path without its extension, so everything from the last
				// dot is cut; a path with no dot throws inside the try and falls back to reading
				// the file.
				TextAsset textAsset = (TextAsset) Resources.Load(path.Remove(path.LastIndexOf(".")));
				if (textAsset != null)
					return textAsset.text;
			}
			catch (Exception)
			{
			}
			
			return base.ReadFileContent (path);
		}


		protected override bool IsFileExists (string path)
		{
			if (Resources.Load(path.Remove(path.LastIndexOf("."))) != null)
				return true;

			return base.IsFileExists (path);
		}

		#endregion // UNITY_DOWNLOAD_VARIANTS



		#region DELEGATES

		protected override void OnOneNewConfig (string source)
		{
			Debug.Log ("EVENT Publish: OneNewConfigEvent: " + source);
		}

		protected override void OnAnyNewConfig ()
		{
			Debug.Log ("EVENT Publish: AnyNewConfigEvent");
		}

		#endregion // DELEGATES



		#region OBJECT_ID_CACHE
		
		protected override void SetConfigObjectID (string path, string id)
		{
			PlayerPrefs.SetString(PREFS_PREFIX + path, id);
			PlayerPrefs.Save();
		}

		protected override string GetConfigObjectID (string path)
		{
			// PlayerPrefs.GetString yields an empty string for a missing key, which the base class
			// treats as no recorded id.
			return PlayerPrefs.GetString (PREFS_PREFIX + path);
		}
		
		#endregion // OBJECT_ID_CACHE



		#region PARAM_OBJECT_CACHE

		protected override void StoreObjectCache (string source, string id)
		{
			if (_resources.ContainsKey(source) == false  ||  _resources[source].ContainsKey(id) == false)
				return;

			try
			{
				// The whole object, including images_local, is saved under
				// OBJ_PARAMS_CACHE_<source>_<id>; serialization or storage failures are ignored.
				string strJson = Json.Serialize(_resources[source][id]);
				PlayerPrefs.SetString (PREFS_OBJ_PREFIX + source + "_" + id, strJson);
				PlayerPrefs.Save();
			}
			catch (Exception) {}
		}

		protected override void TryRestoreObjectCache (string source, string id)
		{
			try
			{
				string strJson = PlayerPrefs.GetString (PREFS_OBJ_PREFIX + source + "_" + id);

				if (strJson != null  &&  strJson.Length > 0)
				{
					object objJson = Json.Deserialize (strJson);
					
					if (objJson is Dictionary<string, object>)
						_resources[source][id] = objJson as Dictionary<string, object>;
				}
			}
			catch (Exception) {}
		}

		#endregion // PARAM_OBJECT_CACHE
		


		#region PUBLIC_TEXTURE_LOADING

		/// <summary>
		/// A null cache dictionary means caching is off; turning it off drops every cached texture
		/// reference.
		/// </summary>
		public bool UseTextureCache
		{
			get { return _texturesCache != null; }

			set
			{
				if (value == true  &&  _texturesCache == null)
					_texturesCache = new Dictionary<string, Texture2D> ();

				if (value == false  &&  _texturesCache != null)
				{
					_texturesCache.Clear ();
					_texturesCache = null;
				}
			}
		}



		public Texture2D CreateTexture (string source, string id, string image, bool cache)
		{
			string path;
			if (TryGetResourceImagePath (source, id, image, out path))
				return CreateTextureByPath (source, path, cache);

			return null;
		}


		public Texture2D CreateTextureByPath (string source, string path, bool cache)
		{
			// get cached texture
			Texture2D texture = null;
			if (_texturesCache != null  &&  _texturesCache.ContainsKey(path))
				texture = _texturesCache[path];

			// if not in cache - try to load from resources
			if (texture == null && GetSourceInfo(source).IsLocalInitialFolder(path))
			{
				try
				{
					texture = Resources.Load<Texture2D> (path.Remove(path.LastIndexOf(".")));
					Debug.Log ("TEXTURE created from resources: " + path);
				}
				catch (Exception)
				{
					texture = null;
				}
			}
			
			// if not in resources - try to load from file
			if (texture == null)
			{
				try
				{
					byte[] imgBytes = File.ReadAllBytes (path);
					// LoadImage replaces the 1×1 placeholder with the decoded image's size and
					// pixels.
					texture = new Texture2D (1, 1);
					texture.LoadImage (imgBytes);
					Debug.Log ("TEXTURE created from file: " + path);
				}
				catch (Exception)
				{
					texture = null;
				}
			}
			
			// cache loaded texture
			if (cache && texture != null && _texturesCache != null)
				_texturesCache[path] = texture;
			
			return texture;
		}



		public Dictionary<string, Texture2D> CreateAllTextures (string source, string id, bool cacheTextures)
		{
			// get all valid images paths
			Dictionary<string,object> imagesPaths = null;
			if (this.TryGetResourceParamDictionary(source, id, RES_KEY_IMAGES_LOCAL, out imagesPaths) == false  ||  imagesPaths == null)
				return null;

			// create textures
			Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D> ();

			// One entry per images_local key; a value is null when its texture could not be
			// loaded.
			foreach (KeyValuePair<string,object> p in imagesPaths)
				textures[p.Key] = this.CreateTextureByPath (source, p.Value as string, cacheTextures);

			return textures;
		}

		#endregion // PUBLIC_TEXTURE_LOADING
	}
}
