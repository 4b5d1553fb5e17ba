/*
 * Writes a Unity log line for each finished download, showing done or failed, the address and the
 * local path.
 */
using UnityEngine;



namespace Common.Managers
{

	public class FileDownloadManagerUnity : FileDownloadManager
	{
		#region DELEGATES

		protected override void OnDownloaded (DownloadInfo info)
		{
			Debug.Log ("DOWNLOAD " + (info.success ? "DONE: " : "FAILED: ") + info.uri + " -> " + info.localPath);
		}

		#endregion // DELEGATES
	}
}
