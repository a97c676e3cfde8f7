/*
 * Each frame shows the value from DownloadObb.GetDownloadProgress followed by a percent sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadProgress : MonoBehaviour 
{
    private const string progressFormat = "{0}%";

    public Text progressText;

	private void Update()
    {
        float progress = DownloadObb.GetDownloadProgress();
        progressText.text = string.Format(progressFormat, progress);
	}
}
