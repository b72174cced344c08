/*
 * Shows the selected skill's name, description, icon and cost in a sliding panel while input is in
 * TARGETING_SKILL, and slides it out with a close sound for any other state. The content is filled
 * in from SkillChanged. AutoHide waits for the first tweener and one more frame, then keeps the
 * panel active only if targeting resumed meanwhile.
 */
using UnityEngine;
using System.Collections;

public class SkillDescriptionController : MonoBehaviour {

	public AzurePositionTweener[] tweeners;
	public UILabel skillName, skillDescription, skillCost, skillCostLabel;
	public UISprite skillIcon, skillFrame;
	public Color HPColor, APColor;

	public UIPanel panel;
	private bool shouldShow, isAutoHiding;

	void Start () 
	{
		InGameInputController.Instance.StateChanged += StateHandler;
		InGameInputController.Instance.SkillChanged += SkillHandler;
		
		panel.gameObject.SetActive(true);
		for (int i=0; i<tweeners.Length; i++)
			tweeners[i].Reset();
		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		InGameInputController.Instance.StateChanged -= StateHandler;
		InGameInputController.Instance.SkillChanged -= SkillHandler;
	}

	void StateHandler (InGameInputController.STATE state)
	{
		if (state == InGameInputController.STATE.TARGETING_SKILL)
		{
			panel.gameObject.SetActive(true);
			AzureSoundManager2D.PlaySFX("SFX_InventoryOpen");
			
			for (int i=0; i<tweeners.Length; i++)
			{
				tweeners[i].Tween();
			}
			
			shouldShow = true;
		}
		else 
		{
			if (!panel.gameObject.activeSelf)
				return;
			
			panel.gameObject.SetActive(true);
			AzureSoundManager2D.PlaySFX("SFX_InventoryClose");
			
			for (int i=0; i<tweeners.Length; i++)
			{
				tweeners[i].TweenBack();
			}
			
			shouldShow = false;
			
			if (!isAutoHiding)
				StartCoroutine(AutoHide());
		}
	}

	private void SkillHandler(SkillData skill, int level)
	{
		skillName.text = HolyEmpireHelper.Capitalize(skill.Name);
		// The level is 1-based, so it is passed down minus one.
		skillDescription.text = ZenvonixData.DecryptSkillDescription(skill, level-1);

		int cost = skill.APCost;
		// HP cost shows only when the AP cost is zero or less and the HP cost is not a percentage;
		// for example, APCost 0 with HPCost 15 shows "HP COST" and 15 in the HP color.
		bool isHP = (cost <= 0 && !skill.isHPPercentage);
		if (isHP) cost = skill.HPCost;
		skillCostLabel.text = isHP? "HP COST" : "AP COST";
		skillCostLabel.color = isHP? HPColor : APColor;
		skillFrame.color = isHP? HPColor : APColor;
		skillCost.text = cost.ToString();

		skillIcon.spriteName = skill.Name;
	}

	private IEnumerator AutoHide()
	{
		isAutoHiding = true;
		
		while(tweeners[0].IsTweening)
		{
			yield return null;
		}
		
		yield return null;
		
		panel.gameObject.SetActive(shouldShow);
		isAutoHiding = false;
	}
}
