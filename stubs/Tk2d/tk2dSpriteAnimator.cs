// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays clips of its library for their length in game time; draws nothing.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;

	tk2dBaseSprite mSprite;
	tk2dSpriteAnimationClip mClip;
	float mTime;
	bool mPlaying;

	/// <summary>
	/// The sprite on the same object, added if there is none.
	/// </summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<tk2dBaseSprite>();
				if (mSprite == null)
					mSprite = gameObject.AddComponent<tk2dSprite>();
			}
			return mSprite;
		}
	}

	/// <summary>
	/// The clip last played, or null.
	/// </summary>
	public tk2dSpriteAnimationClip CurrentClip
	{
		get
		{
			return mClip;
		}
	}

	/// <summary>
	/// Whether a clip is playing.
	/// </summary>
	public bool Playing
	{
		get
		{
			return mPlaying;
		}
	}

	/// <summary>
	/// Plays the library's clip named name from its start. A name the library lacks plays as a
	/// one-second clip that does not loop.
	/// </summary>
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		if (clip == null)
		{
			clip = new tk2dSpriteAnimationClip();
			clip.name = name;
			clip.frameCount = 1;
			clip.fps = 1f;
			clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
		}
		mClip = clip;
		mTime = 0f;
		mPlaying = true;
	}

	void Update()
	{
		if (!mPlaying || mClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
			return;
		mTime += Time.deltaTime;
		if (mTime >= mClip.Length)
		{
			mPlaying = false;
		}
	}
}
