/*
 * Shows one of a character's two skills as a battle button and starts skill targeting when it is
 * clicked. It follows the selected friendly character through the input controller's
 * CharacterChanged event, but only while the last recorded input state is ACTION or NONE.
 * UpdateSkillID picks the skill, cost text and frame color for the chosen slot. UpdateButton then
 * hides the button if the character lacks that skill, or sets the restriction and cost overlays.
 * canSkill, written by UpdateSkillID, Show and AdjustButton, decides whether a click enters
 * targeting or a press explains why the skill is blocked.
 */
using UnityEngine;
using System;

public class ButtonSkill : ButtonInGame
{

    public enum SKILL
    {
        FIRST_SKILL,
        SECOND_SKILL
    }

    public SKILL skillIndex;
    public UISprite skillIcon;
    public UISprite apFrame;
    public Color APColor, HPColor;
    public UILabel apCost;
    public UISprite disabler, restriction;


    private SkillData selectedSkill;

    private InGameCharacter chara;
    private Boolean canSkill;

    private UIButton button;

    /// <summary>
    /// Last state passed to StateChangedHandler; it holds the enum's zero value until the first
    /// change arrives.
    /// </summary>
    private InGameInputController.STATE state;

    protected override void Start()
    {
        base.Start();

        button = GetComponent<UIButton>();

        InGameInputController.Instance.CharacterChanged += CharacterChangedHandler;

        // Both calls do nothing while chara is still null; the first accepted CharacterChanged
        // event fills the button.
        UpdateButton();
        UpdateSkillID(chara);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        InGameInputController.Instance.CharacterChanged -= CharacterChangedHandler;
    }

    private void UpdateButton()
    {
        if (chara == null)
            return;

        // Needs selectedSkill from UpdateSkillID, which is why CharacterChangedHandler calls that
        // method first.
        var skillID = selectedSkill.ID;

        // Show returns its argument, so restriction and cost overlays are only applied when the
        // character has the skill; "enough" requires both AP and HP to suffice.
        if (Show(chara.HasSkill(skillID)))
            AdjustButton(chara.IsSkillRestricted(skillID), chara.IsApEnoughToSkill(skillID) && chara.IsHpEnoughToSkill(skillID));
    }

    private void CharacterChangedHandler(InGameCharacter character)
    {
        switch (state)
        {
            case InGameInputController.STATE.ACTION:
            case InGameInputController.STATE.NONE:
                // Null and enemy characters are ignored, so the button keeps showing the last
                // friendly character.
                if (character && !character.isEnemy)
                {
                    chara = character;
                    UpdateSkillID(chara);
                    UpdateButton();
                }
                break;
        }
    }

    protected override void StateChangedHandler(InGameInputController.STATE state)
    {
        this.state = state;
    }

    private void UpdateSkillID(InGameCharacter character)
    {
        if (character != null)
        {
            // Reset so a slot whose skill ID is not above zero stays unusable.
            canSkill = false;
            // skill
            if (skillIndex == SKILL.FIRST_SKILL)
            {
                if (character.Skill1 > 0)
                {
                    selectedSkill = ZenvonixData.SkillDictionary[character.Skill1];

                    var ap = selectedSkill.APCost;
                    // The label switches to the HP cost only for a skill with no AP cost and a
                    // flat HP cost; e.g. APCost 0, HPCost 15, isHPPercentage false shows "15" on
                    // an HPColor frame, while a percentage-HP skill keeps the AP figure and
                    // APColor.
                    if (ap <= 0 && !selectedSkill.isHPPercentage)
                    {
                        ap = selectedSkill.HPCost;
                        apFrame.color = HPColor;
                    }
                    else
                    {
                        apFrame.color = APColor;
                    }
                    apCost.text = ap.ToString();
                    canSkill = true;
                }
            }
            else if (skillIndex == SKILL.SECOND_SKILL)
            {
                if (character.Skill2 > 0)
                {
                    selectedSkill = ZenvonixData.SkillDictionary[character.Skill2];

                    var ap = selectedSkill.APCost;
                    if (ap <= 0 && !selectedSkill.isHPPercentage)
                    {
                        ap = selectedSkill.HPCost;
                        apFrame.color = HPColor;
                    }
                    else
                    {
                        apFrame.color = APColor;
                    }
                    apCost.text = ap.ToString();
                    canSkill = true;
                }
            }
            // The skill's name doubles as the sprite name for both the icon and the button's
            // normal sprite.
            skillIcon.spriteName = selectedSkill.Name;
            button.normalSprite = selectedSkill.Name;
        }
    }

    private Boolean Show(Boolean shouldShow)
    {
        var color = buttonSprite.color;
        // Alpha 0 hides the sprite and the object is also deactivated; canSkill follows
        // visibility.
        color.a = ((shouldShow) ? 1 : 0);
        buttonSprite.color = color;
        canSkill = shouldShow;
        gameObject.SetActive(shouldShow);
        return shouldShow;
    }

    private void AdjustButton(Boolean isRestricted, Boolean isEnough)
    {
        restriction.gameObject.SetActive(isRestricted);
        apCost.color = isEnough ? Color.white : Color.red;
        // E.g. unrestricted but short of AP: the cost turns red, the disabler shows and canSkill
        // becomes false.
        var disable = isRestricted || !isEnough;
        disabler.gameObject.SetActive(disable);
        canSkill = !disable;
    }

	private Boolean lastPressed = false;
	private String text = String.Empty;
	
	void OnPress (Boolean pressed)
    {
        // Only a blocked skill shows a reason; a usable one leaves presses to OnClick.
        if (canSkill) return;

		
		if (pressed)
		{
			// The message is worked out once, on the first press after a release, and reused while
			// the press continues.
			if (!lastPressed)
			{
				text = String.Empty;
				
				// These flags are true when AP or HP is insufficient; AP shortage takes priority
				// in the message.
				Boolean isAPShort = !chara.IsApEnoughToSkill(selectedSkill.ID);
				Boolean isHPShort = !chara.IsHpEnoughToSkill(selectedSkill.ID);
				
				// Silence outranks stun, which outranks a cost shortage; a skill blocked only by
				// restriction gets an empty message.
				if (chara.IsSilenced)
				{	
					text = "Silenced unit cannot use skill";
				}
				else if (chara.IsStunned)
				{
					text = "Stunned unit cannot use skill";
					
				}
				else if (isAPShort || isHPShort)
				{
					text = isAPShort ? "Not enough AP" : "Not enough HP";
				}
			}
			InGameInfoController.Show(button, text.Capitalize());
		}
		else
		{
			InGameInfoController.Hide();
		}
		lastPressed = pressed;
		
	}

    void OnClick()
    {
        if (!canSkill)
            return;

        // The enum value doubles as the slot number: 0 for the first skill, 1 for the second.
        inputController.EnterTargetingSkill(selectedSkill, (Int32)skillIndex);
    }


}
