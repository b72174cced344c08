/*
 * Keeps one persistent instance that clears local Android notifications at start and on every
 * pause or resume, scheduling one reminder when pausing.
 */
using UnityEngine;
using SA.Common.Pattern;

public class TestNotif : MonoBehaviour {
	static TestNotif instance;

	void Start() {
		if(instance == null) {
			DontDestroyOnLoad(gameObject);
			instance = this;
			Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications ();
		} else {
			Destroy(gameObject);
		}
	}

	void OnApplicationPause(bool paused) {
		Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications ();
		if(paused) {
			// 5 * 24 * 60 * 60 gives 432000, five days counted in seconds.
			Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification("Zenvonix Defense Warlords", "Warrior, your kingdom awaits you!", 5 * 24 * 60 * 60);
		}
	}
}
