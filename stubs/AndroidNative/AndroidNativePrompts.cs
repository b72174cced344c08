// Stand-in for the phone's modal popups: holds the Android Native prompts until the start's `answer` command.
using System;
using System.Collections.Generic;

/// <summary>
/// The pending dialogs, rate popups and permission requests, the newest on top. Answer
/// settles the newest one with one of its choices.
/// </summary>
public static class AndroidNativePrompts
{
	private class Prompt
	{
		public string Text;
		public string[] Choices;
		public Action<string> Complete;
	}

	private static readonly Stack<Prompt> prompts = new Stack<Prompt>();

	/// <summary>
	/// The text of the newest pending prompt ("Title: text"), or null when none is pending.
	/// </summary>
	public static string Pending
	{
		get { return prompts.Count > 0 ? prompts.Peek().Text : null; }
	}

	/// <summary>
	/// Pushes a prompt and prints it as "[dialog] Title: text (answer A/B)". Complete gets the
	/// chosen choice as written in choices.
	/// </summary>
	internal static void Push(string title, string message, string[] choices, Action<string> complete)
	{
		Prompt prompt = new Prompt();
		prompt.Text = title + ": " + message;
		prompt.Choices = choices;
		prompt.Complete = complete;
		prompts.Push(prompt);
		Console.Out.WriteLine("[dialog] " + prompt.Text + " (answer " + string.Join("/", choices) + ")");
	}

	/// <summary>
	/// Answers the newest pending prompt with one of its choices (any case), pops it and raises
	/// its completion. False, and nothing answered, when no prompt is pending or the choice is
	/// not one of its choices.
	/// </summary>
	public static bool Answer(string choice)
	{
		if (prompts.Count == 0 || choice == null)
			return false;
		Prompt prompt = prompts.Peek();
		foreach (string c in prompt.Choices)
		{
			if (string.Equals(c, choice.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				// Popped before the completion runs, so a prompt it opens becomes the newest.
				prompts.Pop();
				if (prompt.Complete != null)
					prompt.Complete(c);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops every pending prompt unanswered, for a new run.
	/// </summary>
	public static void Clear()
	{
		prompts.Clear();
	}
}
