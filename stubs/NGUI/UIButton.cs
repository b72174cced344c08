// Stand-in for NGUI's UIButton: keeps its colors and normal sprite, tells whether it takes clicks, and runs its onClick list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>
	/// How long the button's color tweens take (the code times its own fades by it).
	/// </summary>
	public float duration = 0.2f;

	/// <summary>
	/// What the scene binds to the button's click; run on each click UICamera hands it, as NGUI does.
	/// </summary>
	public List<Action> onClick = new List<Action>();

	void OnClick()
	{
		foreach (Action a in onClick.ToArray())
			a();
	}

	string mNormalSprite;
	Color mDefaultColor;
	bool mColorSet;

	/// <summary>
	/// The color of the enabled button; until set, the color of the widget on the button.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!mColorSet)
			{
				UIWidget widget = GetComponent<UIWidget>();
				mDefaultColor = widget != null ? widget.color : Color.white;
				mColorSet = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mColorSet = true;
		}
	}

	/// <summary>
	/// The sprite of the button at rest; setting it shows it on the button's UISprite.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sprite = GetComponent<UISprite>();
				if (sprite != null)
					return sprite.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null)
				sprite.spriteName = value;
		}
	}

	/// <summary>
	/// Whether the button takes clicks: the component is enabled and its collider, if any, too.
	/// Setting it turns the collider (or, without one, the component) on or off.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			else
				enabled = value;
			UpdateColor(true);
		}
	}

	/// <summary>
	/// Gives the button's widget the default or the disabled color, as isEnabled says.
	/// </summary>
	public void UpdateColor(bool instant)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = isEnabled ? defaultColor : disabledColor;
	}
}
