/*
 * One button of the retreat confirmation flow, raising ButtonPressed with its configured SHOW,
 * HIDE or RETREAT action for ConfirmRetreatController to act on. Retreat is blocked only when
 * defending a capital. In that case the disabler is shown and a press displays a notice instead.
 * The HIDE button calls AssignButton while enabled and ReleaseButton when disabled, and Click runs
 * the same OnClick check as a tap.
 */
using UnityEngine;
using System;

[AddComponentMenu("Ingame/ConfirmRetreatButton")]
public class ConfirmRetreatButton : BaseButtonZenvonix
{
	public enum ACTION
	{
		SHOW,
		HIDE,
		RETREAT
	}
	public ACTION action;
	public UISprite disabler;

	public static event Action <ACTION> ButtonPressed;
	private Boolean canRetreat;
	private UIButton button;
	
	void Start ()
	{
		button = GetComponent<UIButton>();
		
		// E.g. attacking is allowed, defending a non-capital fortress is allowed, and defending
		// the capital is blocked.
		if (Communicator.IsAttacking)
		{
			canRetreat = true;
		}
		else if (Communicator.FortressType != FORTRESS_TYPE.CAPITAL)
		{
			canRetreat = true;
		}
		else
		{
			canRetreat = false;
		}
		
		if (disabler != null)
		{
			disabler.gameObject.SetActive(!canRetreat);
		}
	}

	void OnPress (Boolean pressed)
	{
		if (canRetreat) return;
		if (pressed) InGameInfoController.Show(button, "you must defend your capital".Capitalize());
		else InGameInfoController.Hide();
	}
	
	void OnClick ()
	{
		if (!canRetreat) return;
		
		if (ButtonPressed != null) ButtonPressed(action);
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
	}

    public override void Click()
    {
        OnClick();
    }

    private void OnEnable()
    {
        if (action == ConfirmRetreatButton.ACTION.HIDE)
        {
            AssignButton();
        }
    }

    private void OnDisable()
    {
        if (action == ConfirmRetreatButton.ACTION.HIDE)
        {
            ReleaseButton();
        }
    }
}
