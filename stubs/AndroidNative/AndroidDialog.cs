// Stand-in for the Android Native plugin's YES/NO dialog: prints the text and waits for the start's `answer`.
using System;

public class AndroidDialog
{
	public event Action<AndroidDialogResult> ActionComplete;

	/// <summary>
	/// Opens a YES/NO dialog; ActionComplete is raised when it is answered.
	/// </summary>
	public static AndroidDialog Create(string title, string message)
	{
		AndroidDialog dialog = new AndroidDialog();
		AndroidNativePrompts.Push(title, message, new string[] { "YES", "NO" }, dialog.OnAnswer);
		return dialog;
	}

	private void OnAnswer(string choice)
	{
		AndroidDialogResult result = (AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), choice);
		if (ActionComplete != null)
			ActionComplete(result);
	}
}
