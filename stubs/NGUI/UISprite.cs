// Stand-in for NGUI's UISprite: keeps the sprite name, atlas and fill; draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
	public float fillAmount = 1f;

	/// <summary>
	/// A sprite draws with its atlas's material, shared by every sprite of that atlas.
	/// </summary>
	public override Material material
	{
		get
		{
			return atlas != null ? atlas.spriteMaterial : base.material;
		}
		set
		{
			base.material = value;
		}
	}
}
