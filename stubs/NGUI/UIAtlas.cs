// Stand-in for NGUI's UIAtlas: a named atlas with a material and no sprite data.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	Material mMaterial;

	/// <summary>
	/// The material every sprite of the atlas shares; a blank one is made on first use.
	/// </summary>
	public Material spriteMaterial
	{
		get
		{
			if (mMaterial == null)
				mMaterial = new Material((Shader)null);
			return mMaterial;
		}
		set
		{
			mMaterial = value;
		}
	}

	/// <summary>
	/// The names of the atlas's sprites: none, since the stand-in holds no sprite data.
	/// </summary>
	public BetterList<string> GetListOfSprites()
	{
		return new BetterList<string>();
	}
}
