// Stand-in for the Android Native plugin's OK message: prints the text and waits for the start's `answer OK`.
public class AndroidMessage
{
	/// <summary>
	/// Opens a message with one OK button.
	/// </summary>
	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage popup = new AndroidMessage();
		AndroidNativePrompts.Push(title, message, new string[] { "OK" }, null);
		return popup;
	}
}
