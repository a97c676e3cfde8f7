using UnityEngine;
using System.Collections;
using ObbDownloader;

/// <summary>
/// Fetches the Android expansion file (OBB) through the store's downloader before the game goes on
/// to the menu.
/// </summary>
public static class DownloadObb {

	public static bool IsDownloadRequired() {
		return Application.platform == RuntimePlatform.Android && ExpansionDownloader.GetMainOBBPath() == null;
	}

	/// <summary>
	/// Starts the download and lets Director go on once the file is in place. A failed download is
	/// logged and leaves the download status on screen.
	/// </summary>
	public static void Download() {
		ExpansionDownloader.FetchOBB();
		Director.instance.StartCoroutine(WaitForDownload());
	}

	static IEnumerator WaitForDownload() {
		while (ExpansionDownloader.IsRunning)
			yield return null;

		if (ExpansionDownloader.GetMainOBBPath() == null) {
			string error = "Expansion file download failed: " + ExpansionDownloader.Error;
			Debug.LogError(error);
			Logger.Error(error);
			yield break;
		}

		Director.AndroidOBBComplete();
	}

	/// <summary>
	/// Percent done, 0 to 100.
	/// </summary>
	public static float GetDownloadProgress() {
		return ExpansionDownloader.Progress * 100f;
	}
}
