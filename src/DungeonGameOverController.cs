/*
 * Drives the dungeon end-of-run flow. When the input controller raises DungeonOver, a revive offer
 * panel slides in, priced from a table. Paying gems revives the party through a camera and
 * animation sequence; declining or retreating plays the game-over window with score, best and
 * rewards. Handlers are subscribed in Start only in dungeon mode and removed in OnDestroy. The
 * showRevive flag steers InterpolateRevive in either direction, isAnimatingRevive keeps one copy
 * of it running, and ShowGameover waits for it before building the window from the AnimateWindow,
 * AnimateWindow2 and FadeInWidget coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonGameOverController : MonoBehaviour
{
	#region Variables
	public UIPanel panel;
	public AzureTweener tweener;
	public AzureTweener tweener2;
	public UILabel jewelValue, expValue;
	public UILabel score, best;
	public UIWidget[] contents;
	public UIWidget window, window2;
	public UIWidget gameover;
	public UIWidget fb;
	public UIButton fbButton;
	public UIWidget ok;
	public UIButton okButton;
	public Shader defaultShader, whiteShader;
	
	/// <summary>
	/// Shader property id for "_Whiteness", looked up once in Start; AnimateWindow uses it to fade
	/// the window's white tint.
	/// </summary>
	private int whiteness;
	
	/// <summary>
	/// Set by AdjustScores from DungeonController.CalculateRewards. The gained pair below comes
	/// from RewardTable or a fallback rule instead.
	/// </summary>
	private int totalExp, totalJewel;
	private int gainedExp, gainedJewel;
	
	public int TotalExp { get{ return totalExp;} }
	public int TotalJewel { get{ return totalJewel;} }
	public int GainedExp { get{ return gainedExp;} }
	public int GainedJewel { get{ return gainedJewel;} }
	
	public UIPanel revivePanel;
	public AzureTweener reviveTweener;
	public UILabel reviveCost, ownedJewel;
	public GameObject redder, blinker;
	public ParticleSystem sparkle;
	
	private bool isAnimatingRevive;
	private bool showRevive;
	/// <summary>
	/// Revive panel animation position, from 0 (hidden) to reviveTweener.Duration (shown). It is
	/// kept between runs, so a reversed animation resumes from where it stopped.
	/// </summary>
	private float reviveT;
	
	public SkillAnimationRevive reviveAnim;
	
	private int MAX_REVIVE_COST = 350;
	/// <summary>
	/// Price of the next revive, keyed by revive number (reviveCount + 1). Numbers past the table
	/// use MAX_REVIVE_COST. Example: after two revives the key is 3, so the offer costs 70; after
	/// six or more it costs 350.
	/// </summary>
	private Dictionary<int, int> ReviveCosts = new Dictionary<int, int>
	{
		{ 1, 20 },
		{ 2, 40 },
		{ 3, 70 },
		{ 4, 100 },
		{ 5, 150 },
		{ 6, 350 }
	};
	
	/// <summary>
	/// Set by HandleDungeonOver; read by the REVIVE press and by UpdateReviveButton.
	/// </summary>
	private int cost;
	private int reviveCount;
	#endregion
	
	#region Init
	void OnDestroy() {
		// isRegistered is set only when Start subscribed, so outside dungeons nothing is removed.
		if( isRegistered )
		{
			InGameInputController.DungeonOver -= HandleDungeonOver;
			DungeonGameOverButton.Pressed -= HandlePressed;
			ConfirmRetreatController.Retreated -= HandleRetreated;
			AzureIAP.ProductBought -= HandleProductBought;
		}
	}
	
	private InGameInputController controller;
	private PlayerController player;
	private bool isRegistered;
	
	void Start() {
		whiteness = Shader.PropertyToID("_Whiteness");		
		
		// Outside dungeon mode the object switches itself off and subscribes no handler.
		if(! Communicator.IsDungeon )
		{
			gameObject.SetActive( false );
			return;
		}
		
		controller = FindObjectOfType<InGameInputController>();
		player = FindObjectOfType<PlayerController>();
		
		InGameInputController.DungeonOver += HandleDungeonOver;
		DungeonGameOverButton.Pressed += HandlePressed;
		ConfirmRetreatController.Retreated += HandleRetreated;
		isRegistered = true;
		AzureIAP.ProductBought += HandleProductBought;
	}
	
	/// <summary>
	/// Credits 500 gems only for the "emerald1" product, then refreshes the owned-gems label; other
	/// product ids are ignored.
	/// </summary>
	void HandleProductBought (string obj)
	{		
		if(obj == "emerald1")
		{
			player.AddEmerald(500);
			UpdateOwnedJewel();
		}
	}
	
	private void HandleRetreated ()
	{
		// The state goes to RESULT and everything is stopped before the game-over window starts.
		controller.ChangeState( InGameInputController.STATE.RESULT );
		controller.StopAll();
		
		StartCoroutine(ShowGameover());
	}
	#endregion
	
	#region UI Handlers
	
	void UpdateOwnedJewel()
	{
		int owned = player.Emerald;
		// The "#,#" format turns zero into an empty string, so zero is written out explicitly;
		// other values get group separators, e.g. 1,234,567 in an English culture.
		ownedJewel.text = owned == 0 ? "0" : owned.ToString("#,#");
	}
	
	void HandlePressed (DungeonGameOverButton.ACTION action)
	{
		switch(action) {
		
		case DungeonGameOverButton.ACTION.MAIN_MENU:
			AzureGoogleAnalytics.Instance.ga.LogEvent( "Progress", "Dungeon", "Wave Survived", DungeonController.Wave - 1 );
			LoadingController.LoadLevel(ZenvonixConstants.SCENE_MAINMENU);
			break;
		
		case DungeonGameOverButton.ACTION.REVIVE:
			// With too few gems the press is ignored and the revive panel stays up; a press
			// after the panel began to close is ignored too.
			if( player.Emerald < cost || !showRevive)
				break;
			// Pays first, then refreshes the red/blink indicator and the label for the lower
			// balance. Raising reviveCount makes the next offer dearer.
			player.ReduceEmerald(cost);
			UpdateReviveButton();
			
			UpdateOwnedJewel();
			
			reviveCount ++;
			StartCoroutine(Revive());
			break;
			
		case DungeonGameOverButton.ACTION.SHOW_GAMEOVER:
			// hide revive panel
			showRevive = false;
			if(! showRevive )
				sparkle.Stop();
			sparkle.gameObject.SetActive(showRevive);
			// Clearing showRevive makes a running InterpolateRevive reverse on its own; a new one
			// is started only when none is running.
			if(! isAnimatingRevive )
				StartCoroutine(InterpolateRevive());
			
			// ShowGameover waits until the revive panel has finished hiding.
			StartCoroutine(ShowGameover());
			break;
			
		case DungeonGameOverButton.ACTION.BUY_JEWEL:
			// A completed purchase is credited in HandleProductBought.
			AzureIAP.Buy("emerald1");
			break;
		
		}
	}
	
	void HandleDungeonOver () {
		showRevive = true;
		// Picks the price for this offer from ReviveCosts, or MAX_REVIVE_COST past the table.
		if( ReviveCosts.ContainsKey( reviveCount + 1 ))
			cost = ReviveCosts[reviveCount + 1];
		else
			cost = MAX_REVIVE_COST;
		reviveCost.text = cost + "";
		UpdateReviveButton();
		UpdateOwnedJewel();
		sparkle.gameObject.SetActive(showRevive);
		if( ! isAnimatingRevive )
			StartCoroutine(InterpolateRevive());
	}
	
	void UpdateReviveButton() {
		bool useEmerald = player.Emerald >= cost;
		// Red shows when the player is short of gems; the blinker shows when the revive is
		// affordable.
		redder.SetActive( ! useEmerald );
		blinker.SetActive( useEmerald );
	}
	
	IEnumerator Revive(){	
		// Hides the revive offer first. When this call starts InterpolateRevive it waits for the
		// slide-out, so the camera moves only after the panel is gone.
		showRevive = false;
		
		if(! showRevive )
			sparkle.Stop();
		sparkle.gameObject.SetActive(showRevive);
		
		AzureSoundManager2D.SetBGMVolume(1);
		
		if( ! isAnimatingRevive )
			yield return StartCoroutine(InterpolateRevive());
		
		yield return controller.SetCameraAlliesView();
		
		// play revival animation
		yield return new WaitForSeconds(1);
		reviveAnim.gameObject.SetActive(true);
		yield return reviveAnim.Play();
		reviveAnim.gameObject.SetActive(false);

		// Battle resumes once the animation ends, a second before the camera returns to the battle
		// view; setting the state to NONE last hands control back.
		controller.ResumeAll();
		
		yield return new WaitForSeconds(1);
		yield return controller.SetCameraBattleView();
		
		controller.ChangeState( InGameInputController.STATE.NONE );
	}
	#endregion
	
	#region Gameover animations
	void ShowContent(bool show) {
		for(int i = 0; i < contents.Length; i++) {
			contents[i].gameObject.SetActive( show );
		}
	}
	
	IEnumerator AnimateWindow2(float delay) {
		// After the delay, shows the contents with a fade and scale. It also fades window2 from
		// opaque to transparent across tweener2.duration while tweener2 plays.
		yield return new WaitForSeconds( delay );
		
		ShowContent( true );
		for(int i = 0; i < contents.Length; i++) {
			StartCoroutine( FadeInWidget( contents[i], 0.1f, true ));
		}
		tweener2.Tween();
		
		float t = 0;
		float dur = tweener2.duration;
		while (t < dur) {
			t += Time.deltaTime;
			if( t > dur)
				t = dur;
			window2.alpha = 1 - (t/dur);
			yield return null;
		}
	}
	
	
	IEnumerator AnimateWindow() {
		// reset + show window
		float t = 0;
		float dur = 0.7f;

		tweener.Reset();
		tweener2.Reset();
		// Each material change is followed by panel.Refresh so the panel picks it up.
		window.material.shader = whiteShader;
		window.material.SetFloat( whiteness, 0.8f );
		panel.Refresh();
		
		// tween
		tweener.Tween();
		StartCoroutine( AnimateWindow2(0.2f));
		
		// simultaneously brighten color
		while (t < dur) {
			t += Time.deltaTime;
			if( t > dur)
				t = dur;
			
			window.material.SetFloat( whiteness, 0.8f - (t/dur) * 0.8f );
			panel.Refresh();
			yield return null;
		}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		while (tweener2.IsTweening) {
			yield return null;
		}
		// The default shader comes back only after both tweens have finished.
		window.material.shader = defaultShader;
		panel.Refresh();
	}
	
	IEnumerator ShowGameover() {
		
		// Waits until any revive panel animation finishes before building the window.
		while(isAnimatingRevive)
			yield return null;
		
		// The rewards are granted on the first show only (the panel is still hidden then).
		AdjustScores(!panel.gameObject.activeSelf);
		
		// Every element is hidden first so each can fade in later in its own turn.
		gameover.gameObject.SetActive(false);
		score.gameObject.SetActive(false);
		best.gameObject.SetActive(false);
		jewelValue.gameObject.SetActive(false);
		expValue.gameObject.SetActive(false);
		
		fb.gameObject.SetActive(false);
		// Buttons stay disabled until their fade-in ends.
		fbButton.enabled = false;
		
		ok.gameObject.SetActive(false);
		okButton.enabled = false;
		
		ShowContent(false);
		panel.gameObject.SetActive(true);
		
		// Panel alpha rises from 0 to 1 over tweener.Duration while the window animation and title
		// fade run alongside.
		panel.alpha = 0;
		tweener.Reset();
		
		AzureSoundManager2D.StopBGM();
		AzureSoundManager2D.PlaySFX("SFX_AnnihilatedAnthem");
		
		Coroutine windowAnimation = StartCoroutine( AnimateWindow());
		Coroutine title = StartCoroutine( FadeInWidget(gameover, 0.3f, true));
		float t = 0;
		float dur = tweener.Duration;
		while (t < dur) {
			t += Time.deltaTime;
			if( t > dur)
				t = dur;
			panel.alpha = t / dur;
			yield return null;
		}
		
		yield return windowAnimation;
		yield return title;
		
		yield return new WaitForSeconds(0.3f);
		
		// Score, best, jewels and exp each fade in for 0.2s in turn, each with a sound.
		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine( FadeInWidget(score, 0.2f, true));
		
		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine( FadeInWidget(best, 0.2f, true));
		
		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine( FadeInWidget(jewelValue, 0.2f, true));
		AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		yield return StartCoroutine( FadeInWidget(expValue, 0.2f, true));
		
		yield return new WaitForSeconds( 0.2f );
		
		bool disableFB = false;
		if( ! disableFB)
			StartCoroutine( FadeInWidget(fb, 0.3f, false));
		// The FB and OK widgets fade together; only OK is awaited, but both take the same 0.3s
		// before their buttons are enabled.
		yield return StartCoroutine( FadeInWidget(ok, 0.3f, false));
		
		if( ! disableFB)
			fbButton.enabled = true;
		okButton.enabled = true;
	}
	
	IEnumerator FadeInWidget(UIWidget widget, float dur, bool scale) {
		// Activates the widget and raises alpha linearly from 0 to 1; with scale set, it shrinks
		// from 1.3 to 1. Example: dur 0.2, at 0.1s alpha is 0.5 and scale 1.15.
		if( ! widget.gameObject.activeSelf)
			widget.gameObject.SetActive(true);
		Vector3 start = new Vector3(1.3f, 1.3f, 1);
		Vector3 end = Vector3.one;
		float t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if( t > dur)
				t = dur;
			float tDur = t/dur;
			widget.alpha = tDur;
			if( scale )
				widget.transform.localScale = Vector3.Lerp(start, end, tDur);
			yield return null;
		}
	}
	#endregion
	
	/// <summary>
	/// Adds the dungeon exp and jewel.
	/// </summary>
	public void AdjustScores( bool gain ) {
		// Survived waves are Wave - 1, clamped at 0.
		int finalScore = DungeonController.Wave - 1;
		if(finalScore < 0)
			finalScore = 0;
		score.text = finalScore + "";
		
		int bestScore = Data.LoadDungeonBest();
		// A new best is saved and reported to both achievements.
		if( finalScore > bestScore)
		{
			Data.SaveDungeonBest(finalScore);
			ZenvonixAchievement.Report( ZenvonixAchievement.Achievement.DungeonConqueror, finalScore);
			ZenvonixAchievement.Report( ZenvonixAchievement.Achievement.DungeonDominator, finalScore);
			
			bestScore = finalScore;
		}
		
		best.text = bestScore + "";
		
		// Gained pair: the RewardTable entry for the score if one exists. Otherwise score + 10 for
		// both at multiples of 5 (15 gives 25 and 25), else 6 exp and no jewel.
		if( DungeonController.RewardTable.ContainsKey(finalScore) )
		{
			gainedExp = DungeonController.RewardTable[finalScore].Key;
			gainedJewel = DungeonController.RewardTable[finalScore].Value;
		} else if ( finalScore % 5 == 0 )
		{
			gainedExp = finalScore + 10;
			gainedJewel = finalScore + 10;
		} else
		{
			gainedExp = 6;
			gainedJewel = 0;
		}
		
		// Labels and totals use CalculateRewards. gain only decides crediting, so a repeated show
		// displays the same rewards without paying twice.
		KeyValuePair<int, int> expJewel = DungeonController.CalculateRewards();
		
		// The pair is (crowns, gold): the crowns are paid as exp, the gold as jewel, as shown.
		if(gain)
			player.AddEmerald( expJewel.Value );
		jewelValue.text = expJewel.Value + "";
		if(gain)
			player.AddExp( expJewel.Key );
		expValue.text = expJewel.Key + "";
		
		totalExp = expJewel.Key;
		totalJewel = expJewel.Value;
	}
	
	IEnumerator InterpolateRevive() {
		// Moves reviveT toward dur while showRevive is true, and toward 0 otherwise. showRevive is
		// re-read every frame, so flipping it mid-way reverses the slide. Example: dur 0.5 and a
		// flip at 0.3 means 0.3s back to 0. At the end the panel is deactivated only if it was
		// hidden.
		isAnimatingRevive = true;
		revivePanel.gameObject.SetActive(true);
		
		float dur = reviveTweener.Duration;
		while (showRevive ? reviveT < dur : reviveT > 0) {
			reviveT += showRevive ? Time.deltaTime : -Time.deltaTime;
			if( showRevive ? reviveT > dur : reviveT < 0)
				reviveT = showRevive ? dur : 0;
			revivePanel.alpha = reviveT / dur;
			reviveTweener.Interpolate(reviveT);
			yield return null;
		}
		revivePanel.gameObject.SetActive(showRevive);
		isAnimatingRevive = false;
	}
}
