/*
 * Runs the retreat confirmation window: it listens for ConfirmRetreatButton presses and shows,
 * hides or carries out a retreat, each through a coroutine. isAnimating is shared by the three
 * coroutines and makes HandleButtonPressed drop presses while one runs. A dungeon retreat just
 * hides the window and raises Retreated. Elsewhere a battle result is created, the window hides,
 * surviving allies turn and dash away, and the reward screen or the world scene follows.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("Ingame/ConfirmRetreatController")]
public class ConfirmRetreatController : MonoBehaviour
{
	
	public GameObject ConfirmRetreatWindow;
	public UISprite background;
	public AzureScaleTweener tweener;
	public UILabel miniLabel;
	
	public static event Action Retreated;
	
	private Boolean isAnimating;
	private InGameInputController controller;
	
	public InGameCharacter[] allies;
	
	private BattleResultController resultController;
	
	/// <summary>
	/// Looked up in Awake so they are set before Start subscribes to the presses that use them.
	/// </summary>
	void Awake()
	{
		controller = InGameInputController.FindObjectOfType<InGameInputController>();
		resultController = BattleResultController.FindObjectOfType<BattleResultController>();
	}

	void Start()
	{
		ConfirmRetreatButton.ButtonPressed += HandleButtonPressed;
	}

	void OnDestroy()
	{
		ConfirmRetreatButton.ButtonPressed -= HandleButtonPressed;
	}
	
	void EnableButton (UIButton button,Boolean enable)
	{
		button.GetComponent<Collider> ().enabled = enable;
		button.defaultColor = Color.white;
		button.disabledColor = Color.white;
		button.UpdateColor (true);
	}

	private IEnumerator StartShowingConfirm()
	{
		isAnimating = true;

		if (Communicator.IsDungeon)
		{
			miniLabel.text = "You'll still get some rewards";
		}
		else
		{
			miniLabel.text = "You'll lose this battle but your units will survive";
		}
		
		ConfirmRetreatWindow.SetActive (true);
		tweener.Reset ();
		tweener.Tween ();
		
		var t = 0f;
		var dur = 0.2f;
		background.alpha = 0;
		
		yield return null;
		
		// Fades the backdrop from 0 to 0.5 alpha over 0.2 s, e.g. alpha 0.25 at t = 0.1; t is
		// clamped so the last frame lands exactly on 0.5.
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur) t = dur;
			background.alpha = 0.5f * (t/dur);
			yield return null;
		}
		
		// The scale tween may outlast the fade, so isAnimating stays set until both have finished.
		while (tweener.IsTweening)
		{
			yield return null;
		}
		
		isAnimating = false;
	}
	
	private IEnumerator StartHidingConfirm(Boolean disable)
	{
		isAnimating = true;
		// disable sets the end state: HideConfirmRetreat passes true and the window ends inactive,
		// while the retreat path passes false and leaves it active.
		ConfirmRetreatWindow.SetActive (true);
		tweener.TweenBack ();
		
		var t = 0f;
		var dur = 0.3f;
		
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur) t = dur;
			// Reverse fade over 0.3 s, e.g. alpha 0.25 at t = 0.15.
			background.alpha = 0.5f * (1-(t/dur));
			yield return null;
		}
		
		while (tweener.IsTweening)
		{
			yield return null;
		}
		
		ConfirmRetreatWindow.SetActive (!disable);
		isAnimating = false;
	}
	
	private IEnumerator RetreatAndShowResult()
	{
		isAnimating = true;
		
		if (Retreated != null) Retreated ();
		
		// Waits for the whole hide before switching to the RESULT state.
		yield return StartCoroutine (StartHidingConfirm (false));
		// The hide cleared the flag; the retreat still runs.
		isAnimating = true;
		
		controller.ChangeState (InGameInputController.STATE.RESULT);
		
		AzureSoundManager2D.PlaySFX ("Retreat");
		
		for (int i = 0; i < allies.Length; i++)
		{
			if (! allies[i].IsDead)
			{
				var tween = allies[i].gameObject.GetComponent<ObjectTweener>();
				// Each ally that is not dead is tweened 2272 units along negative x with a second
				// argument of 3, flipped and set to its dash animation.
				tween.TweenTo (allies[i].transform.position - new Vector3 (2272, 0, 0), 3);
				allies[i].FlipSprite ();
				allies[i].PlayAnimation("dash");
			}
		}
		BattleMiddleTextAnimation.Play ("RETREAT");

		while (BattleMiddleTextAnimation.IsPlaying)
		{
			yield return null;
		}
		
		// A null or empty reward skips the result screen and loads the world scene.
		var playerReward = Communicator.IsAttacking ? Data.LoadBattleRewardAttacker () : Data.LoadBattleRewardDefender ();
		
		if (playerReward != null)
		{
			if (playerReward.IsEmpty)
			{
				LoadingController.LoadLevel (ZenvonixConstants.SCENE_WORLD);
			}
			else
			{
				
				resultController.Show (false, playerReward.ResourceReward, playerReward.Crown);
				controller.StopAll ();
				
				// isAnimating is not cleared on this path, so later button presses keep being
				// dropped.
				while (resultController.IsAnimating)
				{
					yield return null;
				}
			}
		}
		else
		{
			LoadingController.LoadLevel (ZenvonixConstants.SCENE_WORLD);
		}
	}
	
	public void ShowConfirmRetreat ()
	{
		StartCoroutine (StartShowingConfirm ());
	}
	
	public void HideConfirmRetreat ()
	{
		StartCoroutine (StartHidingConfirm (true));
	}
	
	public void Retreat ()
	{
		if(Communicator.IsDungeon)
		{
			HideConfirmRetreat ();
			if (Retreated != null) Retreated ();
		}
		else
		{
			controller.CreateBattleResult (false, true);
			StartCoroutine (RetreatAndShowResult ());
		}
	}
	
	
	private void HandleButtonPressed (ConfirmRetreatButton.ACTION action)
	{
		// Presses during any animation, including a running retreat, are dropped rather than
		// queued.
		if (isAnimating) return;
		
		switch (action)
		{
		case ConfirmRetreatButton.ACTION.SHOW: ShowConfirmRetreat (); break;
		case ConfirmRetreatButton.ACTION.HIDE: HideConfirmRetreat (); break;
		case ConfirmRetreatButton.ACTION.RETREAT: Retreat (); break;
		}
	}
}
