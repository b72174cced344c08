// Stand-in for 2D Toolkit's tk2dSpriteAnimation: the library of clips an animator plays.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	/// <summary>
	/// The clip named name, or null.
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (clips == null)
			return null;
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
				return clips[i];
		}
		return null;
	}
}
