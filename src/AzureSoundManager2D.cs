using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Music and sound effects by name. Nothing is heard: it keeps the current music, its volume, the
/// muted flag and the names of the last effects asked for, which is all the game ever reads back.
/// A volume change with a duration moves linearly from the volume of the moment to the target,
/// measured on Time.time.
/// </summary>
public static class AzureSoundManager2D
{
	/// <summary>
	/// The duration of SetBGMVolume(volume, true).
	/// </summary>
	private const float DEFAULT_FADE_DURATION = 1f;

	/// <summary>
	/// How many effect names LastSFX keeps; the oldest goes first.
	/// </summary>
	private const int SFX_HISTORY = 64;

	private static string currentBGM;
	private static bool muted;

	private static float fromVolume = 1f;
	private static float targetVolume = 1f;
	private static float fadeStart;
	private static float fadeDuration;

	private static readonly List<string> lastSFX = new List<string>();

	/// <summary>
	/// Names of the clips asked for since the last ClearLibrary; a real player would keep them
	/// loaded.
	/// </summary>
	private static readonly HashSet<string> library = new HashSet<string>();

	/// <summary>
	/// The music playing, or null when none is.
	/// </summary>
	public static string CurrentBGM
	{
		get
		{
			return currentBGM;
		}
	}

	/// <summary>
	/// The music volume of the moment, from 0 to 1.
	/// </summary>
	public static float BGMVolume
	{
		get
		{
			if (!IsInterpolatingBGM)
			{
				return targetVolume;
			}

			return Mathf.Lerp(fromVolume, targetVolume, (Time.time - fadeStart) / fadeDuration);
		}
	}

	public static bool IsMuted
	{
		get
		{
			return muted;
		}
	}

	/// <summary>
	/// The effect names played so far, oldest first, at most SFX_HISTORY of them.
	/// </summary>
	public static IList<string> LastSFX
	{
		get
		{
			return lastSFX.AsReadOnly();
		}
	}

	/// <summary>
	/// True while a volume change started with a duration has not reached its target.
	/// </summary>
	public static bool IsInterpolatingBGM
	{
		get
		{
			return fadeDuration > 0f && Time.time < fadeStart + fadeDuration;
		}
	}

	/// <summary>
	/// Replaces the music; the volume stays as it is.
	/// </summary>
	public static void PlayBGM(string name)
	{
		currentBGM = name;
		library.Add(name);
	}

	public static void StopBGM()
	{
		currentBGM = null;
	}

	/// <summary>
	/// Recorded even while muted: the call was made, only nothing would be heard.
	/// </summary>
	public static void PlaySFX(string name)
	{
		library.Add(name);
		lastSFX.Add(name);
		if (lastSFX.Count > SFX_HISTORY)
		{
			lastSFX.RemoveAt(0);
		}
	}

	/// <summary>
	/// Silences music and effects for the rest of the run.
	/// </summary>
	public static void MuteAll()
	{
		muted = true;
	}

	/// <summary>
	/// Sets the music volume at once.
	/// </summary>
	public static void SetBGMVolume(float volume)
	{
		SetBGMVolume(volume, 0f);
	}

	/// <summary>
	/// Moves the music volume to the target over the given seconds; 0 or less sets it at once.
	/// </summary>
	public static void SetBGMVolume(float volume, float duration)
	{
		fromVolume = BGMVolume;
		targetVolume = Mathf.Clamp01(volume);
		fadeStart = Time.time;
		fadeDuration = duration > 0f ? duration : 0f;
	}

	/// <summary>
	/// Moves the music volume over DEFAULT_FADE_DURATION when interpolate is true, else at once.
	/// </summary>
	public static void SetBGMVolume(float volume, bool interpolate)
	{
		SetBGMVolume(volume, interpolate ? DEFAULT_FADE_DURATION : 0f);
	}

	/// <summary>
	/// Forgets the clips asked for so far, before a scene load; the music playing is kept.
	/// </summary>
	public static void ClearLibrary()
	{
		library.Clear();
		if (currentBGM != null)
		{
			library.Add(currentBGM);
		}
	}
}
