using UnityEngine;

/// <summary>
/// Stands in for the rewarded-video ad service: no video is fetched or played. A request to watch
/// (WatchVideoButton WATCHVIDEO) counts as a video watched to the end, pays
/// ZenvonixConstants.VIDEO_REWARD sapphire and hides the offer; one video is offered per run.
/// SHOW and HIDE open and close the offer panel.
/// </summary>
public class AzureVideoAdsController : MonoBehaviour
{
	public GameObject panel;

	/// <summary>
	/// Kept for the whole run, across scenes.
	/// </summary>
	private static bool watchedVideo;

	public bool WatchedVideo
	{
		get
		{
			return watchedVideo;
		}
	}

	void Start ()
	{
		WatchVideoButton.ButtonPressed += HandleButtonPressed;
	}

	void OnDestroy ()
	{
		WatchVideoButton.ButtonPressed -= HandleButtonPressed;
	}

	void HandleButtonPressed (WatchVideoButton.ACTION action)
	{
		switch (action) {
			case WatchVideoButton.ACTION.SHOW:
				panel.SetActive(!watchedVideo);
				break;
			case WatchVideoButton.ACTION.HIDE:
				panel.SetActive(false);
				break;
			case WatchVideoButton.ACTION.WATCHVIDEO:
				WatchVideo();
				break;
		}
	}

	/// <summary>
	/// Pays once: a second request after the video was watched pays nothing.
	/// </summary>
	void WatchVideo ()
	{
		if (watchedVideo)
			return;

		PlayerController player = FindObjectOfType<PlayerController>();
		if (player == null)
			return;

		watchedVideo = true;
		player.AddSapphire(ZenvonixConstants.VIDEO_REWARD);
		panel.SetActive(false);

		WatchVideoButton[] buttons = FindObjectsOfType<WatchVideoButton>();
		for (int i = 0; i < buttons.Length; i++)
			buttons[i].gameObject.SetActive(false);
	}
}
