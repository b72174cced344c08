/*
 * Shows a status panel for the character picked through InGameInputController: name, damage,
 * range, portrait, and up to buffs.Length buff and ailment icons. Show and Hide drive the tweener
 * forward and back. Hide keeps the panel active during the backward tween, and AutoHide
 * deactivates it once tweening ends unless Show was called meanwhile. Start builds a
 * sprite-to-atlas map so portraits from any listed atlas can be shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusBarContoller : MonoBehaviour
{
	public AzureTweener tweener;
	public UISprite charImage;
	public UILabel charName;
	public UILabel damage;
	public UILabel rangeLabel;
	public UISprite rangeFrame;
	public Color allyColor;
	public Color enemyColor;
	public UISprite[] buffs;
	public UILabel[] buffsDuration;
	public UIPanel panel;
	public UIAtlas[] atlases;

    Dictionary<string, int> atlasIndexes = new Dictionary<string, int>(32);
	
	void Start()
	{
        UpdateAtlasIndexes();
		InGameInputController.Instance.CharacterChanged += ShowStatusBar;
		InGameInputController.Instance.StateChanged += StateHandler;
		
		// The panel is activated only long enough for tweener.Reset to act on it, then hidden
		// again.
		panel.gameObject.SetActive(true);
		tweener.Reset();
		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		InGameInputController.Instance.CharacterChanged -= ShowStatusBar;
		InGameInputController.Instance.StateChanged -= StateHandler;
    }
	
	void ShowStatusBar( InGameCharacter character)
	{
		// Every icon slot is cleared first, then filled slots are made visible in order, so unused
		// slots stay hidden.
		for( int i = 0; i < buffs.Length; i++)
		{
			buffs[i].alpha = 0f;
		}
		

		if( character != null)
		{
			charName.text = HolyEmpireHelper.Capitalize( character.PortraitName);
			damage.text = character.TotalDamage.ToString();
			rangeFrame.color = character.isEnemy ? enemyColor : allyColor;
			rangeLabel.text = character.IsMelee ? "SHORT-RANGED" : "LONG-RANGED";

			ChangeImage( character);

			int count = 0;

			Buff[] buffs = character.GetBuffs();
			if(buffs != null)
			{
				for( int i = 0; i < buffs.Length; i++)
				{
					if(count >= this.buffs.Length)
					{
						break;
					}
					
					// Permanent buffs and inactive buffs get no icon.
					if(buffs[i] != null && buffs[i].IsActive() && !buffs[i].isPermanent)
					{
						this.buffs[count].alpha = 1;
						this.buffs[count].spriteName = buffs[i].buffName;
						buffsDuration[count].text = buffs[i].duration.ToString();
						count++;
					}
				}
			}
            
            // Ailments take the slots after the buffs, in the order poison, silence, stun, for as
            // long as slots remain.
            if (character.IsPoisoned && count < this.buffs.Length)
            {
                this.buffs[count].alpha = 1;
                this.buffs[count].spriteName = "Poison";
                buffsDuration[count].text = character.PoisonDuration.ToString();
                count++;
            }

            if (character.IsSilenced && count < this.buffs.Length)
            {
                this.buffs[count].alpha = 1;
                this.buffs[count].spriteName = "Silence";
                buffsDuration[count].text = character.SilenceDuration.ToString();
				count++;
            }

            if (character.IsStunned && count < this.buffs.Length)
            {
                this.buffs[count].alpha = 1;
                this.buffs[count].spriteName = "Stun";
                buffsDuration[count].text = character.StunDuration.ToString();
				count++;
			}


			Show();
		}
		else{
			Hide();
		}
	}

    /// <summary>
    /// Maps each sprite name to the index of its atlas in atlases. Dictionary.Add throws if a name
    /// appears in more than one atlas.
    /// </summary>
    void UpdateAtlasIndexes()
    {
        atlasIndexes.Clear();
        for (int i = 0; i < atlases.Length; i++)
        {
            BetterList<string> list = atlases[i].GetListOfSprites();
            for (int j = 0; j < list.size; j++)
            {
                // This DOES assume no duplicates! 
                atlasIndexes.Add(list[j], i);
            }
        }
    }
	
	void ChangeImage(InGameCharacter character)
	{
		string newSpriteName = character.PortraitName;
		// The same portrait changes nothing; a name found in no listed atlas keeps the current
		// atlas.
		if (newSpriteName == charImage.spriteName)
			return;
		
		if( atlasIndexes.ContainsKey( newSpriteName))
		{
			charImage.atlas = atlases[ atlasIndexes[newSpriteName]];
		}

		charImage.spriteName = newSpriteName;
	}
	
	void StateHandler( InGameInputController.STATE state)
	{
		// States that are not listed leave the panel as it is.
		switch( state)
		{
			case InGameInputController.STATE.TARGETING_SKILL:
			case InGameInputController.STATE.TARGETING_ITEM:
			case InGameInputController.STATE.RESULT:
			case InGameInputController.STATE.BATTLE:
				Hide();
				break;
			case InGameInputController.STATE.ACTION:
				Show();
				break;
		}
	}
	
	/// <summary>
	/// shouldShow records the last request, and AutoHide reads it when the tween ends, so a Show
	/// during a backward tween keeps the panel visible. isAutoHiding allows only one waiting
	/// coroutine at a time.
	/// </summary>
	bool shouldShow = false;
	bool isAutoHiding = false;
	IEnumerator AutoHide()
	{
		isAutoHiding = true;
		while (tweener.IsTweening)
		{
			yield return null;
		}
		isAutoHiding = false;
		panel.gameObject.SetActive(shouldShow);
	}
	
	void Show()
	{
		panel.gameObject.SetActive(true);
		tweener.Tween();
		shouldShow = true;
	}
	
	void Hide()
	{
		panel.gameObject.SetActive(true);
		tweener.TweenBack();
		if (!isAutoHiding) StartCoroutine( AutoHide());
		shouldShow = false;
	}
}
