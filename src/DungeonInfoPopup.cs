using System.Collections;
using UnityEngine;

/// <summary>
/// The dungeon's help popup, opened by the HELP button of the team screen. It fades in with its
/// tweeners and closes on a tap or on its OK button, as the world stage popups do.
/// </summary>
public class DungeonInfoPopup : PopupNotifModule
{
	public AzureTweener[] tweeners;
	public PopupButton ok;

	private bool isShowing;

	/// <summary>
	/// Returns null while the popup is already open, so a second HELP press does not stack another
	/// show on the running one.
	/// </summary>
	public override Coroutine Trigger()
	{
		if (isShowing)
		{
			return null;
		}

		isShowing = true;

		// The panel starts transparent; StartShowing fades it in.
		this.gameObject.SetActive(true);
		panel.gameObject.SetActive(true);
		panel.alpha = 0f;

		return StartCoroutine(StartTrigger());
	}

	// TRIGGER
	private IEnumerator StartTrigger()
	{
		yield return StartCoroutine(StartShowing());
		yield return StartCoroutine(WaitClose());
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		yield return StartCoroutine(StartHiding());
	}

	private IEnumerator StartShowing()
	{
		Coroutine fade = FadePanel(false, Duration);
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		Coroutine tween = BeginTweener(tweeners);
		yield return fade;
		yield return tween;
	}

	/// <summary>
	/// Ends on whichever comes first: a full tap (press then release) anywhere, or a press of the
	/// OK button. The handler is kept in a variable so the same delegate is removed afterwards.
	/// </summary>
	private IEnumerator WaitClose()
	{
		bool pressed = false;
		bool isTapping = false;
		System.Action act = () => { pressed = true; };

		if (ok != null)
		{
			ok.Pressed += act;
		}

		while (!pressed)
		{
			if (Input.GetMouseButtonDown(0))
			{
				isTapping = true;
			}
			else if (isTapping && Input.GetMouseButtonUp(0))
			{
				pressed = true;
			}

			yield return null;
		}

		if (ok != null)
		{
			ok.Pressed -= act;
		}
	}

	private IEnumerator StartHiding()
	{
		Coroutine fade = FadePanel(true, Duration);
		Coroutine tween = EndTweener(tweeners);
		yield return fade;
		yield return tween;

		panel.gameObject.SetActive(false);

		isShowing = false;
	}

	/// <summary>
	/// The first tweener sets the fade length, as in the neighbours' popups; without tweeners the
	/// panel fades in 0.3 s.
	/// </summary>
	private float Duration
	{
		get { return tweeners.Length > 0 ? tweeners[0].Duration : 0.3f; }
	}
}
