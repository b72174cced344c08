// Stand-in for the Google Analytics plugin's tracker: records each call in Requests instead of sending it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	/// <summary>
	/// What the tracker was asked, oldest first: "StartSession", "StopSession",
	/// "Event:category/action/label/value".
	/// </summary>
	public static readonly List<string> Requests = new List<string>();

	public static void Clear()
	{
		Requests.Clear();
	}

	public void StartSession()
	{
		Requests.Add("StartSession");
	}

	public void StopSession()
	{
		Requests.Add("StopSession");
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Requests.Add("Event:" + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}
}
