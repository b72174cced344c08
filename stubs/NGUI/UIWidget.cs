// Stand-in for NGUI's UIWidget: keeps what the code sets (color, alpha, depth, size, material); draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	Material mMaterial;

	/// <summary>
	/// The alpha of color.
	/// </summary>
	public float alpha
	{
		get
		{
			return color.a;
		}
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}

	/// <summary>
	/// The material the widget would draw with; a blank one is made on first use.
	/// </summary>
	public virtual Material material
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
}
