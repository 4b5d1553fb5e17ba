/*
 * Keeps JSON configuration objects for named sources, each fed by numbered config files whose
 * names come from a template. A System.Threading.Timer callback downloads the next numbered files
 * in the background and only raises a flag. ReadNewConfigIfDownloaded, polled by the owner, then
 * parses the new files under the source-list lock and merges or replaces each object in a source →
 * id → dictionary store. It also starts image downloads and fires the per-source and global hooks.
 * Parameters are read and written through slash-separated paths, and each write is handed to a
 * cache hook. Persistence, file access and object-id lookup are virtual hooks that do nothing or
 * use plain files here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Common.Utils.MiniJSON;



namespace Common.Managers
{

	public class ResourceDownloadManager
	{
		#region PUBLIC_CONSTANTS
		
		/// <summary>
		/// Keys read from each config object: index_string holds the object id, images maps image
		/// keys to file names, images_size is split evenly across the image downloads, and update
		/// asks for a merge into the stored object. images_local is written by this class and maps
		/// the same image keys to local file paths.
		/// </summary>
		public const string RES_KEY_INDEX = "index_string";
		public const string RES_KEY_IMAGES = "images";
		public const string RES_KEY_IMAGES_LOCAL = "images_local";
		public const string RES_KEY_IMAGES_SIZE = "images_size";
		public const string RES_KEY_UPDATE = "update";
		
		#endregion // PUBLIC_CONSTANTS

		
		#region PROTECTED_FIELDS
		
		protected FileDownloadManager _downloader;

		/// <summary>
		/// Sources in order of addition; its lock also guards _lastSourceIndexes, which both
		/// readers and writers touch only while holding it.
		/// </summary>
		protected List<SourceInfo> _sourceList = new List<SourceInfo>();

		/// <summary>
		/// Per source, the highest config index read so far; 0 means none was found, which makes
		/// the next read start over at index 1 with the initial files.
		/// </summary>
		protected Dictionary<string, int> _lastSourceIndexes = new Dictionary<string, int>();
		/// <summary>
		/// Source name → object id (its index_string) → parsed JSON object; the accessors lock on
		/// this dictionary itself.
		/// </summary>
		protected Dictionary<string, Dictionary<string, Dictionary<string, object>>> _resources = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

		/// <summary>
		/// Set by the timer thread after a successful download and cleared by
		/// ReadNewConfigIfDownloaded; it starts true so the first call scans every source.
		/// </summary>
		protected bool _anyNewConfigDownloaded = true;
		/// <summary>
		/// While true, the update flag of parsed configs is ignored; StartToCheckNewConfig and each
		/// ReadNewConfigIfDownloaded call reset it, so it only affects reads before those, such as
		/// the ones AddSource performs.
		/// </summary>
		protected bool _isFirstRunAfterInstall;

		protected Timer _timer;

		#endregion // PROTECTED_FIELDS


		#region DEFAULT_CONSTRUCTOR

		public ResourceDownloadManager()
		{}

		#endregion // DEFAULT_CONSTRUCTOR


		#region PROPERTIES

		/// <summary>
		/// Created on first use; subclasses override this to supply a different downloader type.
		/// </summary>
		public virtual FileDownloadManager ImageDownloader {
			get {
				if (_downloader == null)
					_downloader = new FileDownloadManager();

				return _downloader;
			}
		}

		#endregion // PROPERTIES



		#region PUBLIC_METHODS

		/// <summary>
		/// Registers a source once per name and reads right away whatever initial and previously
		/// downloaded configs it has, firing OnOneNewConfig but no caller callback. A later source
		/// with the same name is ignored.
		/// </summary>
		public void AddSource (SourceInfo source)
		{
			lock (_sourceList)
			{
				// check if source already exists
				if (GetSourceInfo(source.name) != null)
					return;

				// add source
				_sourceList.Add (source);

				// create lists
				_resources[source.name] = new Dictionary<string, Dictionary<string, object>>();

				// read initial and already downloaded config files
				ReadSourceNewConfigIfDownloaded (source, null);
			}
		}

		public SourceInfo GetSourceInfo (string source)
		{
			foreach (SourceInfo s in _sourceList)
				if (s.name == source)
					return s;

			return null;
		}

		/// <summary>
		/// Delays are in milliseconds, e.g. (5000, 60000) checks after 5 s and then every minute.
		/// Returns false, leaving the running timer untouched, when one already exists.
		/// </summary>
		public bool StartToCheckNewConfig (int firstDelay, int period)
		{
			_isFirstRunAfterInstall = false;

			if (_timer == null)
			{
				_timer = new Timer(TimerCallback, null, firstDelay, period);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Must only follow a successful StartToCheckNewConfig, since _timer is disposed without a
		/// null check.
		/// </summary>
		public void StopToCheckNewConfig ()
		{
			_timer.Dispose ();
			_timer = null;
		}


		/// <summary>
		/// Meant to be polled: first lets the downloader run its result handlers, so image paths
		/// from finished downloads get recorded, then stops unless the timer has flagged a new
		/// file. Each source is then read from its last index onward; callbackOne fires for each
		/// source that gained configs, callbackAll once if any did.
		/// </summary>
		public void ReadNewConfigIfDownloaded (AnyNewConfigHandler callbackAll, OneNewConfigHandler callbackOne)
		{
			// process download results
			if (_downloader != null)
				_downloader.CallResultHandlersIfDownloaded ();

			// break if no new downloaded files
			if (_anyNewConfigDownloaded == false)
				return;

			// Cleared before reading, so a download that finishes during the scan sets it again
			// and is picked up on the next call.
			_anyNewConfigDownloaded = false;

			bool anyNewDownloaded = false;

			// go through all sources
			lock (_sourceList)
			{
				foreach (SourceInfo s in _sourceList)
				{
					if (ReadSourceNewConfigIfDownloaded (s, callbackOne))
						anyNewDownloaded = true;
				}
			}
			
			// if there's any new resource
			if (anyNewDownloaded)
			{
				// fire event
				OnAnyNewConfig();

				// fire callbacks
				if (callbackAll != null)
					callbackAll(this);
			}

			_isFirstRunAfterInstall = false;
		}


		/// <summary>
		/// Reads consecutive config files for one source until the first missing or unreadable
		/// index and returns whether any was read. Numbering is shared: on a first load with
		/// initial files 1 and 2 and a downloaded file 3, index runs 1, 2 (initial), 3
		/// (downloaded), stops at 4 and stores 3, so the timer next asks for 4. Both callers hold
		/// the _sourceList lock that guards _lastSourceIndexes.
		/// </summary>
		protected bool ReadSourceNewConfigIfDownloaded (SourceInfo s, OneNewConfigHandler callbackOne)
		{
			bool anyNewDownloaded = false;

			// get next file index for source
			int index = 1;
			if (_lastSourceIndexes.ContainsKey(s.name))
				index = _lastSourceIndexes[s.name] + 1;

			// create download folder if source is not loaded yet
			if (index == 1)
			{
				s.CreateDownloadFolder();

				// read initial files
				while (ReadNewConfig(s, index, false))
				{
					index++;
					anyNewDownloaded = true;
				}
			}

			// read downloaded files
			while (ReadNewConfig(s, index, true))
			{
				index++;
				anyNewDownloaded = true;
			}

			// finish source
			_lastSourceIndexes[s.name] = index-1;

			// fire event
			if (anyNewDownloaded)
			{
				OnOneNewConfig(s.name);
			
				// fire callbacks
				if (callbackOne != null)
					callbackOne(this, s.name);
			}

			return anyNewDownloaded;
		}

		protected virtual void OnOneNewConfig (string source)
		{}

		protected virtual void OnAnyNewConfig ()
		{}



		public int GetResourcesCount (string source)
		{
			lock (_resources)
			{
				if (_resources.ContainsKey(source))
					return _resources[source].Count;
				
				return 0;
			}
		}


		public List<string> GetResourcesIDs (string source)
		{
			lock (_resources)
			{
				if (_resources.ContainsKey(source))
					return _resources[source].Keys.ToList();
				
				return null;
			}
		}



		/// <summary>
		/// An object with no images entry counts as complete; with images but no images_local, only
		/// an empty images map counts. Otherwise every images key must have a local path; the paths
		/// are not checked on disk. The nested locks on _resources are re-entrant, so calling the
		/// TryGet methods here is allowed.
		/// </summary>
		public bool IsResourceHasAllImages (string source, string id)
		{
			lock (_resources)
			{
				// get images list
				Dictionary<string,object> imgDicRemote = null;
				if (TryGetResourceParamDictionary(source, id, RES_KEY_IMAGES, out imgDicRemote) == false)
					return true;
				
				// get local images list
				Dictionary<string,object> imgDicLocal = null;
				if (TryGetResourceParamDictionary(source, id, RES_KEY_IMAGES_LOCAL, out imgDicLocal) == false)
					return imgDicRemote.Count == 0;
				
				// check for existance of each remote image inside local list
				foreach (string imgkey in imgDicRemote.Keys)
					if ( ! imgDicLocal.ContainsKey(imgkey))
						return false;

				// all images are exist
				return true;
			}
		}

		/// <summary>
		/// Returns null for an unknown source and an empty list when no object qualifies.
		/// </summary>
		public List<string> GetResourcesIDsWithAllImages (string source)
		{
			lock (_resources)
			{
				// if source exist
				if (_resources.ContainsKey(source))
				{
					List<string> ids = new List<string>();

					// iterate through all resource ids
					foreach (string id in _resources[source].Keys)
						if (IsResourceHasAllImages(source, id))
							ids.Add(id);

					return ids;
				}

				return null;
			}
		}



		/// <summary>
		/// The value must already be exactly of type T; this class stores integers as long and
		/// reals as double, so asking for T = int returns defaultValue even when the key exists.
		/// </summary>
		public T GetResourceParamValue<T> (string source, string id, string path, T defaultValue)
		{
			lock (_resources)
			{
				if (_resources.ContainsKey(source) == false)
					return defaultValue;
				
				if (_resources[source].ContainsKey(id) == false)
					return defaultValue;
				
				object val;
				if ( ! TryGetValueHierarchically(_resources[source][id], path, out val))
					return defaultValue;

				if (val is T)
					return (T) val;
				
				return defaultValue;
			}
		}

		public bool TryGetResourceParam (string source, string id, string path, out object value)
		{
			lock (_resources)
			{
				value = null;

				if (_resources.ContainsKey(source) == false)
					return false;
				
				if (_resources[source].ContainsKey(id) == false)
					return false;

				return TryGetValueHierarchically(_resources[source][id], path, out value);
			}
		}

		/// <summary>
		/// Booleans are kept as long, matching the 1L/0L of SetResourceParamBool; any nonzero long
		/// reads as true, and any other stored type yields false.
		/// </summary>
		public bool TryGetResourceParamBool (string source, string id, string path, out bool value)
		{
			value = false;

			object obj;
			if ( TryGetResourceParam(source, id, path, out obj) && obj is long)
			{
				value = ( (long)obj != 0);
				return true;
			}

			return false;
		}

		public bool TryGetResourceParamLong (string source, string id, string path, out long value)
		{
			value = 0L;

			object obj;
			if (TryGetResourceParam(source, id, path, out obj) && obj is long)
			{
				value = (long)obj;
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Accepts only a double, unlike GetValueDouble, which also converts a long.
		/// </summary>
		public bool TryGetResourceParamDouble (string source, string id, string path, out double value)
		{
			value = 0.0;
			
			object obj;
			if (TryGetResourceParam(source, id, path, out obj) && obj is double)
			{
				value = (double)obj;
				return true;
			}
			
			return false;
		}

		public bool TryGetResourceParamString (string source, string id, string path, out string value)
		{
			value = null;
			
			object obj;
			if (TryGetResourceParam(source, id, path, out obj) && obj is string)
			{
				value = (string)obj;
				return true;
			}
			
			return false;
		}

		public bool TryGetResourceParamList (string source, string id, string path, out List<object> value)
		{
			value = null;
			
			object obj;
			if (TryGetResourceParam(source, id, path, out obj) && obj is List<object>)
			{
				value = (List<object>)obj;
				return true;
			}
			
			return false;
		}

		public bool TryGetResourceParamDictionary (string source, string id, string path, out Dictionary<string, object> value)
		{
			value = null;
			
			object obj;
			if (TryGetResourceParam(source, id, path, out obj) && obj is Dictionary<string, object>)
			{
				value = (Dictionary<string, object>)obj;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads images_local/&lt;image&gt;, the path DownloadImages records; e.g. image "logo"
		/// reads images_local/logo.
		/// </summary>
		public bool TryGetResourceImagePath (string source, string id, string image, out string path)
		{
			return TryGetResourceParamString (source, id, RES_KEY_IMAGES_LOCAL + '/' + image, out path);
		}

		#endregion // PUBLIC_METHODS



		#region PUBLIC_PARAM_SETTING_METHODS
		
		/// <summary>
		/// Does nothing for an unknown source or id. Each call hands the whole object to
		/// StoreObjectCache, so setting many values persists it many times. value must be non-null
		/// because it is logged before the lock.
		/// </summary>
		public void SetResourceParam (string source, string id, string path, object value)
		{
			UnityEngine.Debug.Log ("STORE resource param " + path + " for " + source + ":" + id + " = " + value.ToString());

			lock (_resources)
			{
				if (_resources.ContainsKey(source) == false)
					return;
				
				if (_resources[source].ContainsKey(id) == false)
					return;
				
				SetValueHierarchically(_resources[source][id], path, value);

				// persist changes
				StoreObjectCache(source, id);
			}
		}

		public void SetResourceParamBool (string source, string id, string path, bool value)
		{
			SetResourceParam (source, id, path, (value ? 1L : 0L));
		}

		public void SetResourceParamLong (string source, string id, string path, long value)
		{
			SetResourceParam (source, id, path, value);
		}

		public void SetResourceParamDouble (string source, string id, string path, double value)
		{
			SetResourceParam (source, id, path, value);
		}

		public void SetResourceParamString (string source, string id, string path, string value)
		{
			SetResourceParam (source, id, path, value);
		}

		public void SetResourceParamList (string source, string id, string path, List<object> value)
		{
			SetResourceParam (source, id, path, value);
		}

		public void SetResourceParamDictionary (string source, string id, string path, Dictionary<string, object> value)
		{
			SetResourceParam (source, id, path, value);
		}

		#endregion // PUBLIC_PARAM_SETTING_METHODS



		#region JSON_PARAM_READING_METHODS

		/// <summary>
		/// Walks slash-separated keys through nested dictionaries; empty segments are dropped, so
		/// "a//b/" reads key b inside a. Every segment but the last must name a dictionary, while
		/// the last may hold any value, including null. The path needs at least one non-empty
		/// segment, since the last token is indexed directly.
		/// </summary>
		public static bool TryGetValueHierarchically (Dictionary<string, object> objDic, string path, out object value)
		{
			value = null;
			
			string[] tokens = path.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < tokens.Length-1; i++)
			{
				if (TryGetValueDictionary(objDic, tokens[i], out objDic) == false)
					return false;
			}
			
			if (TryGetValue(objDic, tokens[tokens.Length-1], out value) == false)
				return false;
			
			return true;
		}


		public static Dictionary<string, object> GetValueObject (Dictionary<string, object> objDic, string key)
		{
			return objDic.ContainsKey(key) && (objDic[key] is Dictionary<string, object>)
				? (Dictionary<string, object>) objDic[key]
				: null;
		}

		public static bool GetValueBool (Dictionary<string, object> objDic, string key, bool defaultValue)
		{
			return objDic.ContainsKey(key) && (objDic[key] is long)
				? ((long)objDic[key] != 0L)
				: defaultValue;
		}

		public static long GetValueLong (Dictionary<string, object> objDic, string key, long defaultValue)
		{
			return objDic.ContainsKey(key) && (objDic[key] is long)
				? (long) objDic[key]
				: defaultValue;
		}

		public static double GetValueDouble (Dictionary<string, object> objDic, string key, double defaultValue)
		{
			// Falls back to a stored long, converted to double, before using defaultValue.
			return objDic.ContainsKey(key) && (objDic[key] is double)
				? (double) objDic[key]
				: (
					objDic.ContainsKey(key) && (objDic[key] is long)
					? (long) objDic[key]
					: defaultValue
				);
		}

		public static string GetValueString (Dictionary<string, object> objDic, string key)
		{
			return objDic.ContainsKey(key) && (objDic[key] is string)
				? (string) objDic[key]
				: null;
		}

		public static List<object> GetValueList (Dictionary<string, object> objDic, string key)
		{
			return objDic.ContainsKey(key) && (objDic[key] is List<object>)
				? (List<object>) objDic[key]
				: null;
		}

		public static Dictionary<string, object> GetValueDictionary (Dictionary<string, object> objDic, string key)
		{
			return objDic.ContainsKey(key) && (objDic[key] is Dictionary<string, object>)
				? (Dictionary<string, object>) objDic[key]
				: null;
		}



		public static bool TryGetValue (Dictionary<string, object> objDic, string key, out object value)
		{
			if (objDic.ContainsKey(key))
			{
				value = objDic[key];
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		public static bool TryGetValueBool (Dictionary<string, object> objDic, string key, out bool value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is long))
			{
				value = ((long)objDic[key] != 0L);
				return true;
			}
			else
			{
				value = false;
				return false;
			}
		}

		public static bool TryGetValueLong (Dictionary<string, object> objDic, string key, out long value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is long))
			{
				value = (long) objDic[key];
				return true;
			}
			else
			{
				value = 0L;
				return false;
			}
		}

		public static bool TryGetValueDouble (Dictionary<string, object> objDic, string key, out double value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is double))
			{
				value = (double) objDic[key];
				return true;
			}
			else
			{
				value = 0.0;
				return false;
			}
		}

		public static bool TryGetValueString (Dictionary<string, object> objDic, string key, out string value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is string))
			{
				value = (string) objDic[key];
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		public static bool TryGetValueList (Dictionary<string, object> objDic, string key, out List<object> value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is List<object>))
			{
				value = (List<object>) objDic[key];
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		public static bool TryGetValueDictionary (Dictionary<string, object> objDic, string key, out Dictionary<string, object> value)
		{
			if (objDic.ContainsKey(key) && (objDic[key] is Dictionary<string, object>))
			{
				value = (Dictionary<string, object>) objDic[key];
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		
		/// <summary>
		/// Missing intermediate dictionaries are created, e.g. setting images_local/logo on an
		/// object without images_local adds an empty map first. An intermediate key that already
		/// holds a non-dictionary value makes Add throw, because the key is present.
		/// </summary>
		public static void SetValueHierarchically (Dictionary<string, object> objDic, string path, object value)
		{
			string[] tokens = path.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < tokens.Length-1; i++)
			{
				Dictionary<string, object> objNextDic;

				if (TryGetValueDictionary (objDic, tokens[i], out objNextDic) == false)
				{
					objNextDic = new Dictionary<string, object> ();
					objDic.Add (tokens[i], objNextDic);
				}

				objDic = objNextDic;
			}

			objDic[tokens[tokens.Length-1]] = value;
		}

		#endregion // JSON_PARAM_READING_METHODS




		#region PRIVATE_METHODS

		/// <summary>
		/// Runs on a thread-pool thread from the timer; it only downloads files and raises
		/// _anyNewConfigDownloaded, leaving all parsing to ReadNewConfigIfDownloaded.
		/// </summary>
		private void TimerCallback (object state)
		{
			// the sources and their last indexes are taken under the lock, the files are fetched outside it
			SourceInfo[] sources;
			lock (_sourceList)
				sources = _sourceList.ToArray();

			// go through all sources
			foreach (SourceInfo s in sources)
			{
				// get last source index
				int index = 0;
				lock (_sourceList)
					if (_lastSourceIndexes.ContainsKey(s.name))
						index = _lastSourceIndexes[s.name];

				// check for new file
				if (CheckNewConfig (s, index + 1))
					_anyNewConfigDownloaded = true;
			}
		}

		// recursively check for new configs
		private bool CheckNewConfig (SourceInfo s, int index)
		{
			// Downloads index, then index + 1 and so on until one fails, and returns true when at
			// least the first succeeded. With last index 3 and remote files 4 and 5, it fetches 4
			// and 5, fails at 6 and returns true.
			if (FileDownloadManager.DownloadFile (s.GetConfigRemoteUri(index), s.GetConfigDownloadFilePath(index)))
			{
				CheckNewConfig (s, index + 1);
				return true;
			}

			return false;
		}



		/// <summary>
		/// Returns true when the index was consumed, so the caller advances. A downloaded file
		/// whose path already has an object id from SetConfigObjectID is not parsed again: its
		/// object is restored from the cache and its images rechecked. Otherwise the file is
		/// parsed, stored under its index_string, cached, its images started and the id recorded
		/// for the path. The base GetConfigObjectID returns null, so here every file is parsed.
		/// </summary>
		private bool ReadNewConfig (SourceInfo s, int index, bool downloaded)
		{
			// get path
			string path = (downloaded ? s.GetConfigDownloadFilePath(index) : s.GetConfigInitialFilePath(index));
						
			try
			{
				string objId = GetConfigObjectID(path);
				
				// Initial files always take the parse branch, since the recorded id is consulted
				// only for downloaded paths.
				if (objId != null  &&  objId.Length > 0  &&  downloaded)
				{
					// restore from cache
					UnityEngine.Debug.Log ("RESTORE CONFIG FOR " + s.name + ": " + objId);
					TryRestoreObjectCache(s.name, objId);
					
					// load images from the configuration
					Dictionary<string,object> imgDic;
					if ( TryGetResourceParamDictionary(s.name, objId, RES_KEY_IMAGES, out imgDic))
						DownloadImages (s, objId, imgDic, 0, false);
				}
				else
				{
					// read file
					string strJson = ReadFileContent (path);
					
					// if any text data
					if (strJson == null  ||  strJson.Length == 0)
						return false;
					
					// parse data
					object objJson = Json.Deserialize (strJson);
					
					// if wrong root
					if ( ! (objJson is Dictionary<string, object>))
						return false;
					
					Dictionary<string, object> objDic = objJson as Dictionary<string, object>;
					
					// if don't have objid
					if ( ! TryGetValueString(objDic, RES_KEY_INDEX, out objId))
						return false;

					// try to restore from cache
					TryRestoreObjectCache(s.name, objId);

					// get update flag
					bool updateCachedData = GetValueBool(objDic, RES_KEY_UPDATE, false);

					// A first run after install never merges and, because update is also passed to
					// DownloadImages, does not force images to download again.
					if (_isFirstRunAfterInstall)
						updateCachedData = false;

					lock (_resources)
					{
						// if it's an update
						if (updateCachedData  &&  _resources[s.name].ContainsKey(objId))
						{
							UnityEngine.Debug.Log ("UPDATE CONFIG FOR " + s.name + ": " + objId);
							
							// Top-level keys of the new object overwrite the stored ones, except
							// images, whose entries are copied key by key, so images the new file
							// omits stay listed. Keys absent from the new file, such as
							// images_local, are kept.
							Dictionary<string, object> prevObjDic = _resources[s.name][objId];

							// combine new with current
							foreach (KeyValuePair<string,object> p in objDic)
							{
								// merge images dictionaries
								if (p.Key.Equals(RES_KEY_IMAGES)  &&  prevObjDic.ContainsKey(RES_KEY_IMAGES))
								{
									Dictionary<string,object> prevImages = prevObjDic[RES_KEY_IMAGES] as Dictionary<string,object>;
									Dictionary<string,object> newImages = objDic[RES_KEY_IMAGES] as Dictionary<string,object>;

									foreach (KeyValuePair<string,object> pi in newImages)
										prevImages[pi.Key] = pi.Value;
								}
								else
								{
									prevObjDic[p.Key] = p.Value;
								}
							}
						}
						// else just write in
						else
						{
							UnityEngine.Debug.Log ("NEW CONFIG FOR " + s.name + ": " + objId);
							
							// The parsed object replaces the entry, so state restored from the
							// cache just above, including images_local, is dropped for this id and
							// rebuilt by DownloadImages below.
							_resources[s.name][objId] = objDic;
						}

						// store object into cache
						StoreObjectCache(s.name, objId);
					}
					
					// download images from front image list
					DownloadImages (s, objId, GetValueDictionary(objDic, RES_KEY_IMAGES), GetValueDouble(objDic, RES_KEY_IMAGES_SIZE, 0.0), updateCachedData);
					
					// write object id for next runs in initial section
					SetConfigObjectID(path, objId);
				}

				return true;
			}
			catch (DirectoryNotFoundException)	{
				return false;
			}
			catch (FileNotFoundException) {
				return false;
			}
			catch (Exception ex) {
				UnityEngine.Debug.Log ("EX ReadConfig: " + ex);
				return false;
			}
		}

		protected virtual string ReadFileContent (string path)
		{
			return File.ReadAllText(path);
		}

		protected virtual bool IsFileExists (string path)
		{
			return File.Exists(path);
		}
		
		
		// download all images from image list
		protected void DownloadImages (SourceInfo s, string id, Dictionary<string, object> imgDic, double allsize, bool update)
		{
			// break if no images dictionary
			if (imgDic == null)
				return;
			
			// allsize is shared evenly, e.g. images_size 300 with three images gives 100 per
			// download; an empty map never enters the loop, so the division result is then unused.
			double size = allsize / imgDic.Count;
			
			foreach (string imgkey in imgDic.Keys)
			{
				// Each image value must be a file-name string; another type throws, and the
				// exception is caught in ReadNewConfig.
				string imgstr = (string) imgDic[imgkey];

				// skip image names that lead out of the download folder
				if ( ! IsPathInsideFolder (s.localDownloadFolder, s.GetImageDownloadFilePath (imgstr)))
					continue;
				
				// if we already have our image in initial folder and don't want to update it
				if (update == false  &&  IsFileExists (s.GetImageInitialFilePath (imgstr)))
				{
					// save path to initial folder
					SetResourceParamString(s.name, id, RES_KEY_IMAGES_LOCAL + '/' + imgkey, s.GetImageInitialFilePath(imgstr));
				}
				else
				{
					// check if we already have the file in our cache
					string cachedPath;
					// Without update, an image already recorded and present on disk is not fetched
					// again; with update both this shortcut and the initial-folder one are skipped
					// and every image is downloaded anew.
					if (update == false  &&  TryGetResourceParamString(s.name, id, RES_KEY_IMAGES_LOCAL + '/' + imgkey, out cachedPath)  &&  IsFileExists(cachedPath))
						continue;
					
					// download
					this.ImageDownloader.Download (s.GetImageRemoteUri(imgstr), s.GetImageDownloadFilePath(imgstr), size,
					           (FileDownloadManager manager, bool success, string uri, string localpath) =>
					{
						// save path to downloaded folder
						if (success)
						{
							// Runs when the downloader reports the result; the recorded path is
							// what TryGetResourceImagePath and IsResourceHasAllImages later see.
							SetResourceParamString(s.name, id, RES_KEY_IMAGES_LOCAL + '/' + imgkey, localpath);
						}
					}, false, update, true);
				}
			}
		}


		/// <summary>
		/// Resolves both paths to absolute form and compares by ordinal prefix. The trailing
		/// separator stops a sibling such as /data/dl2 from matching folder /data/dl, and ../
		/// segments are resolved first, so image "../x.png" under /data/dl becomes /data/x.png and
		/// is rejected. Paths that cannot be resolved count as outside.
		/// </summary>
		private static bool IsPathInsideFolder (string folder, string path)
		{
			try
			{
				string basePath = Path.GetFullPath (folder + '/');
				if (basePath[basePath.Length-1] != Path.DirectorySeparatorChar)
					basePath += Path.DirectorySeparatorChar;

				return Path.GetFullPath (path).StartsWith (basePath, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}


		/// <summary>
		/// Persistence hooks: the base versions do nothing, and GetConfigObjectID returning null
		/// makes every config file be parsed.
		/// </summary>
		protected virtual void SetConfigObjectID (string path, string id)
		{}

		protected virtual string GetConfigObjectID (string path)
		{
			return null;
		}

		protected virtual void StoreObjectCache (string source, string id)
		{}
		
		protected virtual void TryRestoreObjectCache (string source, string id)
		{}

		#endregion // PRIVATE_METHODS



		#region DELEGATES

		public delegate void AnyNewConfigHandler (ResourceDownloadManager manager);
		public delegate void OneNewConfigHandler (ResourceDownloadManager manager, string sourceName);

		#endregion // DELEGATES



		#region SOURCE_INFO_CLASS

		/// <summary>
		/// Locations of one source's numbered configs and images: a bundled initial folder, a local
		/// download folder and a remote folder.
		/// </summary>
		public class SourceInfo
		{
			public string name;
			public string fileTemplate;
			public string localInitialFolder;
			public string localDownloadFolder;
			public string remoteFolderUri;


			public SourceInfo ()
			{}

			/// <summary>
			/// "*" in fileTemplate is replaced by the index, e.g. template config_*.json with index
			/// 3 gives remoteFolderUri/config_3.json; the initial and download paths are built the
			/// same way.
			/// </summary>
			public string GetConfigRemoteUri (int index)
			{
				return remoteFolderUri + '/' + fileTemplate.Replace("*", index.ToString());
			}

			public string GetConfigInitialFilePath (int index)
			{
				return localInitialFolder + '/' + fileTemplate.Replace("*", index.ToString());
			}

			public string GetConfigDownloadFilePath (int index)
			{
				return localDownloadFolder + '/' + fileTemplate.Replace("*", index.ToString());
			}

			public string GetImageRemoteUri (string file)
			{
				return remoteFolderUri + '/' + file;
			}

			public string GetImageInitialFilePath (string file)
			{
				return localInitialFolder + '/' + file;
			}

			public string GetImageDownloadFilePath (string file)
			{
				return localDownloadFolder + '/' + file;
			}

			public void CreateDownloadFolder ()
			{
				Directory.CreateDirectory (localDownloadFolder);
			}

			/// <summary>
			/// Plain string prefix test with no path normalization.
			/// </summary>
			public bool IsLocalInitialFolder (string path)
			{
				return path.StartsWith(localInitialFolder);
			}
		}

		#endregion // SOURCE_INFO_CLASS
	}
}
