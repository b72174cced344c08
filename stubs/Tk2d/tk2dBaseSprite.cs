// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps color, scale and the sprite's name; draws nothing.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	tk2dSpriteDefinition mCurrent;

	/// <summary>
	/// The sprite's own collider.
	/// </summary>
	public BoxCollider boxCollider
	{
		get { return GetComponent<BoxCollider>(); }
	}

	/// <summary>
	/// The sprite shown, or null before any SetSprite.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			return mCurrent;
		}
	}

	/// <summary>
	/// Shows the sprite named name from the sprite's collection.
	/// </summary>
	public void SetSprite(string name)
	{
		mCurrent = new tk2dSpriteDefinition();
		mCurrent.name = name;
	}
}
