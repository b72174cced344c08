// Stand-in for the Android Native plugin's rate popup: prints the text and waits for the start's `answer` (RATED/REMIND/DECLINED).
using System;
using UnityEngine;

public class AndroidRateUsPopUp
{
	public event Action<AndroidDialogResult> ActionComplete;

	private string url;

	/// <summary>
	/// Opens the rate popup; RATED opens url (the store page) before ActionComplete is raised.
	/// </summary>
	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		AndroidRateUsPopUp popup = new AndroidRateUsPopUp();
		popup.url = url;
		AndroidNativePrompts.Push(title, message, new string[] { "RATED", "REMIND", "DECLINED" }, popup.OnAnswer);
		return popup;
	}

	private void OnAnswer(string choice)
	{
		AndroidDialogResult result = (AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), choice);
		if (result == AndroidDialogResult.RATED)
			Application.OpenURL(url);
		if (ActionComplete != null)
			ActionComplete(result);
	}
}
