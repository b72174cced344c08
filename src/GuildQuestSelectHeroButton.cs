/*
 * Clicking raises ButtonPressed with this button's heroIndex. On HeroChanged the button tints its
 * overlay with the pressed colour when the index matches its own, and with the normal colour
 * otherwise.
 */
using UnityEngine;
using System;

public class GuildQuestSelectHeroButton : MonoBehaviour 
{
	public static event Action<int> ButtonPressed;
	
	[Range(0,1)]
	public int heroIndex;
	public UIWidget sprite;		
	public Color overlayColorNormal, overlayColorPressed;
	
	void Start()
	{
		GuildQuestController.HeroChanged += HandleHeroChanged;
	}
	
	void OnDestroy()
	{
		GuildQuestController.HeroChanged -= HandleHeroChanged;
	}
	
	void HandleHeroChanged (int index)
	{
		sprite.color = (index == heroIndex) ? overlayColorPressed : overlayColorNormal;
	}
	
	void OnClick()
	{
		if(ButtonPressed != null)
			ButtonPressed(heroIndex);		
	}
}
