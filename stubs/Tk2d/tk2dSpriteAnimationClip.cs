// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named clip with a frame count, a rate and a wrap mode.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name;
	public int frameCount = 1;
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;

	/// <summary>
	/// The clip's length in seconds: frame count / fps.
	/// </summary>
	public float Length
	{
		get
		{
			return fps > 0f ? frameCount / fps : 0f;
		}
	}
}
