/*
 * Decides which tactics introductions are due and plays them in a fixed order. The quest
 * introduction is due once the tutorial is finished; scout, riot and assassin are due once stages
 * 1, 2 and 3 each have at least one victory. An introduction whose ObscuredPrefs flag is already
 * set is skipped. Show starts the sequence only if at least one is due and returns its Coroutine,
 * or null when none is. Each dialog stores its flag once tapped through, so it is not shown again.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialTactics : MonoBehaviour 
{
	public UIPanel panel;
	public UISprite newDialog;
	public UISprite newTactics;

	public UISprite dialogQuest;
	public UILabel questLabel1;
	public UILabel questLabel2;
	public UISprite newQuest;
	
	public UISprite dialogScout;
	public UILabel scoutLabel1;
	public UILabel scoutLabel2;
	public UISprite newScout;
	
	public UISprite dialogRiot;
	public UILabel riotLabel1;
	public UILabel riotLabel2;
	public UISprite newRiot;
	
	public UISprite dialogAssassin;
	public UILabel assassinLabel1;
	public UILabel assassinLabel2;
	public UISprite newAssassin;

	CommandPanelController command;

	void Awake ()
	{
		command = FindObjectOfType<CommandPanelController> ();
	}

	public Coroutine Show()
	{
		bool questTrigger = Data.IsFinishedTutorial() && !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_QUEST, false);
		bool scoutTrigger = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE1) > 0 && !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_SCOUT, false);
		bool riotTrigger = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE2) > 0 && !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_RIOT, false);
		bool assassinTrigger = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE3) > 0 && !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_ASSASSIN, false);

		if (questTrigger || scoutTrigger || riotTrigger || assassinTrigger) {
			return StartCoroutine(StartShowing(questTrigger, scoutTrigger, riotTrigger, assassinTrigger));
		}

		return null;
	}

	IEnumerator StartShowing(bool quest, bool scout, bool riot, bool assassinate)
	{
		// The badges for all due items are set up front; each is hidden again after its own dialog
		// fades.
		newTactics.gameObject.SetActive (true);
		newQuest.gameObject.SetActive (quest);
		newScout.gameObject.SetActive (scout);
		newRiot.gameObject.SetActive (riot);
		newAssassin.gameObject.SetActive (assassinate);

		yield return StartCoroutine (ShowIntro ());

		if (quest) {
			yield return StartCoroutine (ShowDialog(ZenvonixConstants.DATA_TACTICS_QUEST, dialogQuest, questLabel1, questLabel2, newQuest));
		}

		if(scout) {
			yield return StartCoroutine (ShowDialog(ZenvonixConstants.DATA_TACTICS_SCOUT, dialogScout, scoutLabel1, scoutLabel2, newScout));
		}

		if (riot) {
			yield return StartCoroutine (ShowDialog(ZenvonixConstants.DATA_TACTICS_RIOT, dialogRiot, riotLabel1, riotLabel2, newRiot));
		}

		if (assassinate) {
			yield return StartCoroutine (ShowDialog(ZenvonixConstants.DATA_TACTICS_ASSASSIN, dialogAssassin, assassinLabel1, assassinLabel2, newAssassin));
		}

		panel.gameObject.SetActive (false);
	}

	IEnumerator ShowIntro()
	{
		panel.gameObject.SetActive (true);

		float t = 0;
		float dur = 0.3f;

		// Fades the panel in over 0.3 seconds; clamping t to dur makes the last frame exactly 1.
		// Example: 0.1 seconds in, alpha is 0.1 / 0.3 ≈ 0.33.
		while (t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;

			panel.alpha = t/dur;
			yield return null;
		}

		yield return StartCoroutine (StartWaitTap ());
		newTactics.gameObject.SetActive (false);
		// Waits on the command panel's ShowTactics call before newDialog fades out.
		yield return command.ShowTactics (true, true, true, true);

		t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			newDialog.alpha = 1 - t/dur;
			yield return null;
		}

	}
	
	IEnumerator ShowDialog(string prefKey, UISprite dialog, UILabel label1, UILabel label2, UISprite newIcon)
	{
		label1.gameObject.SetActive (true);
		label2.gameObject.SetActive (false);
		dialog.gameObject.SetActive (true);

		float t = 0;
		float dur = 0.3f;

		while (t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;
			
			dialog.alpha = t/dur;
			yield return null;
		}

		yield return StartCoroutine (StartWaitTap ());
		label1.gameObject.SetActive (false);
		label2.gameObject.SetActive (true);
		// Two taps: the first swaps label1 for label2, the second starts the fade-out.
		yield return StartCoroutine (StartWaitTap ());
		
		t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;

			float alpha = 1 - t/dur;
			dialog.alpha = alpha;
			newIcon.alpha = alpha;
			yield return null;
		}

		newIcon.gameObject.SetActive (false);
		dialog.gameObject.SetActive (false);
		// The flag is written only after the fade completes, so a sequence stopped mid-dialog
		// leaves it unset and that dialog stays due.
		ObscuredPrefs.SetBool (prefKey, true);
		ObscuredPrefs.Save ();
	}

	/// <summary>
	/// Ends on a release that follows a press seen inside this loop, playing the assign sound; a
	/// release from a tap that began earlier is ignored.
	/// </summary>
	IEnumerator StartWaitTap()
	{
		bool isTapping = false;

		while(true) {
			if(Input.GetMouseButtonDown(0)) {
				isTapping = true;
			}
			else if(isTapping && Input.GetMouseButtonUp(0)) {
				AzureSoundManager2D.PlaySFX("SFX_Assign");
			
				yield break;
			}

			yield return null;
		}
	}
}
