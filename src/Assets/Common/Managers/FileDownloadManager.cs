/*
 * Fetches files over HTTP to local paths, either at once through the static DownloadFile or in the
 * background through a queue. Download adds an entry to _queue, putting urgent ones at the front,
 * and starts a worker task when none is running. The worker takes entries from the front, fetches
 * each one and moves it to _finished. CallResultHandlersIfDownloaded then drains _finished on
 * whichever thread calls it, running OnDownloaded and the entry's handler for each. Each of the
 * two collections is guarded by its own lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;



namespace Common.Managers
{

	public class FileDownloadManager
	{
		#region PROTECTED_FIELDS

		/// <summary>
		/// Shared by every instance and by the static DownloadFile. A request that takes longer
		/// than 30 seconds throws, and DownloadFile turns that into false.
		/// </summary>
		protected static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		protected List<DownloadInfo> _queue = new List<DownloadInfo>();
		protected Queue<DownloadInfo> _finished = new Queue<DownloadInfo>();
		protected bool _isDownloading;

		#endregion // PROTECTED_FIELDS



		#region PUBLIC_METHODS

		// fetch one file synchronously; true only when it was fetched and written
		public static bool DownloadFile (string uri, string localPath)
		{
			// Blocks the calling thread on .Result. Any failure, whether network, timeout, folder
			// or write, is caught and returns false; a non-success status returns false before
			// anything is written.
			try
			{
				using (HttpResponseMessage response = _client.GetAsync(uri).Result)
				{
					if ( ! response.IsSuccessStatusCode)
						return false;

					byte[] data = response.Content.ReadAsByteArrayAsync().Result;

					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
					File.WriteAllBytes(localPath, data);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		// queue a file to fetch in the background; its handler runs in CallResultHandlersIfDownloaded
		public void Download (string uri, string localPath, double size, DownloadResultHandler handler, bool urgent, bool overwrite, bool createFolder)
		{
			DownloadInfo info = new DownloadInfo();
			info.uri = uri;
			info.localPath = localPath;
			info.handler = handler;
			info.overwrite = overwrite;
			info.createFolder = createFolder;

			lock (_queue)
			{
				if (urgent)
					_queue.Insert(0, info);
				else
					_queue.Add(info);

				// _isDownloading is set and cleared only under the _queue lock, so only one worker
				// runs at a time. The worker clears it in the same lock where it finds the queue
				// empty, so an entry added afterwards starts a new task.
				if ( ! _isDownloading)
				{
					_isDownloading = true;
					Task.Run(DownloadQueue);
				}
			}
		}

		// run the handlers of finished downloads on the caller's thread
		public void CallResultHandlersIfDownloaded ()
		{
			while (true)
			{
				DownloadInfo info;
				lock (_finished)
				{
					if (_finished.Count == 0)
						return;
					info = _finished.Dequeue();
				}

				OnDownloaded(info);

				// A null handler is allowed; the entry still goes through OnDownloaded.
				if (info.handler != null)
					info.handler(this, info.success, info.uri, info.localPath);
			}
		}

		#endregion // PUBLIC_METHODS



		#region PROTECTED_METHODS

		protected virtual void OnDownloaded (DownloadInfo info)
		{}

		#endregion // PROTECTED_METHODS



		#region PRIVATE_METHODS

		private void DownloadQueue ()
		{
			while (true)
			{
				DownloadInfo info;
				lock (_queue)
				{
					if (_queue.Count == 0)
					{
						_isDownloading = false;
						return;
					}
					info = _queue[0];
					_queue.RemoveAt(0);
				}

				try
				{
					if (info.createFolder)
						Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(info.localPath)));

					// When overwrite is false and the file already exists, no request is made and
					// the entry counts as a success.
					info.success = ( ! info.overwrite && File.Exists(info.localPath)) || DownloadFile(info.uri, info.localPath);
				}
				catch (Exception)
				{
					info.success = false;
				}

				lock (_finished)
					_finished.Enqueue(info);
			}
		}

		#endregion // PRIVATE_METHODS



		#region DELEGATES

		public delegate void DownloadResultHandler (FileDownloadManager manager, bool success, string uri, string localpath);

		#endregion // DELEGATES



		#region DOWNLOAD_INFO_CLASS

		public class DownloadInfo
		{
			public string uri;
			public string localPath;
			public DownloadResultHandler handler;
			public bool overwrite;
			public bool createFolder;
			public bool success;
		}

		#endregion // DOWNLOAD_INFO_CLASS
	}
}
