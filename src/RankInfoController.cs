/*
 * Tracks the player's rank from experience and keeps the level label and progress bar current as
 * experience loads or changes. Its info window shows the rank title, the experience total and the
 * HP, DMG, EVA and ACC bonuses. TryLevelUp, Show and Hide each start a coroutine that sets
 * IsAnimatingProgress while it runs. Any of them called while the flag is set returns null and
 * does nothing. A level-up shows the old rank's values, animates each changed value to the new
 * rank and then plays the bonus effect.
 */
using UnityEngine;
using System.Collections;
using System;

public class RankInfoController : MainMenuGUIController {
	
	private float bgrAlpha = 0.75f;
	/// <summary>
	/// The progress bar's full width, captured in Awake and used as the 100% width.
	/// </summary>
	private float barLength = 0;

	public static event System.Action<bool> ProgressAnimated;
	public static event System.Action LeveledUp;
	
	public LevelUpBonusController levelBonus;

	public UILabel level;
	public UILabel progressLabel;
	public UISprite progressBar;
	public UISprite infoBackground;

	public AzureTweener shieldTweener;
	public ParticleSystem shieldLight;

    public GameObject lightSpin;
	
	public UILabel infoLevel;
	public UILabel infoTitle;
	public UILabel infoGP;
	public UILabel infoHP;
	public UILabel infoDMG;
	public UILabel infoEVA;
	public UILabel infoACC;
	public UIPanel panel;
	
	public AzureTweener infoWindowTweener;
	public AzureTweener infoPaperTweener;
	public GameObject infoRoot;
	
	private int currentRank = 1;
	public int CurrentRank { get { return currentRank; } }
	/// <summary>
	/// The rank before the latest experience change. TryLevelUp and the level-up window compare it
	/// with currentRank.
	/// </summary>
	private int lastRank = 0;
	private float actualGP = 0;
	private bool isAnimatingProgress = false;
	/// <summary>
	/// Each assignment raises ProgressAnimated with the new value, even when the value has not
	/// changed.
	/// </summary>
	public bool IsAnimatingProgress {
		set {
			isAnimatingProgress = value;
			if(ProgressAnimated != null)
				ProgressAnimated(isAnimatingProgress);
		}
	}

	private PlayerController player;
	
	void Awake ()
	{
		barLength = progressBar.width;
		player = FindObjectOfType<PlayerController>();
		// Subscribes in Awake, earlier than the Start subscriptions, so an experience load raised
		// before Start still reaches the handler. OnDestroy removes all four handlers.
		PlayerController.EXPLoaded += HandleGPLoaded;
	}
	
	void Start ()
	{
		PlayerController.EXPChanged += HandleGPChanged;
		UpgradeBonusController.Upgraded += UpdateValue;
		NotEnoughJewelButton.ButtonPressed += HandleButtonPressed;
		
		actualGP = player.EXP;
		UpdateInstantRankProgress();
	}

	void OnDestroy ()
	{
		PlayerController.EXPChanged -= HandleGPChanged;
		PlayerController.EXPLoaded -= HandleGPLoaded;
		UpgradeBonusController.Upgraded -= UpdateValue;
		NotEnoughJewelButton.ButtonPressed -= HandleButtonPressed;
	}

	void HandleButtonPressed (NotEnoughJewelButton.ACTION act)
	{
		switch(act){
		case NotEnoughJewelButton.ACTION.GO_TO_STORE:
			if(infoRoot.activeSelf)
				Hide();
			break;
		}
	}

	void HandleGPLoaded (int gp)
	{
		actualGP = gp;
		UpdateInstantRankProgress();
	}

	void HandleGPChanged (int currentGP) {
		// Saves the current rank before recomputing it, so TryLevelUp can see whether this change
		// raised it.
		lastRank = currentRank;
		actualGP = currentGP;
		foreach(RankData rank in ZenvonixData.RankDictionary.Values){
			if(actualGP >= rank.RequiredEXP)
				currentRank = rank.ID;
			else
				break;
		}
		UpdateInstantRankProgress();
	}
	
	/// <summary>
	/// Sets currentRank to the last rank, in dictionary enumeration order, whose RequiredEXP the
	/// experience meets, and stops at the first one it does not. Then it sizes the bar within the
	/// current rank. For example, with requirements 100 and 300 and experience 200, the percentage
	/// is 0.5, the bar is half of barLength and the label reads "50%". With no next rank, the bar
	/// is full and both labels read "MAX". The rank is reported to both mastery achievements on
	/// every call.
	/// </summary>
	private void UpdateInstantRankProgress() {
		//Judge the rank
		foreach(RankData rank in ZenvonixData.RankDictionary.Values){
			if(actualGP >= rank.RequiredEXP)
				currentRank = rank.ID;
			else
				break;
		}
		
		//Update progress bar
		if(ZenvonixData.RankDictionary.ContainsKey(currentRank+1)){
			float preGP = ZenvonixData.RankDictionary[currentRank].RequiredEXP;
			float nextGP = ZenvonixData.RankDictionary[currentRank + 1].RequiredEXP;
			float percentage = (actualGP - preGP) / (nextGP - preGP);
			progressBar.width = (int)(barLength * percentage);
			progressLabel.text = (int)(percentage * 100) + "%";
			level.text = currentRank.ToString();
		}
		else {
			progressBar.width = (int)barLength;
			progressLabel.text = "MAX";
			level.text = "MAX";
		}
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.Mastery1, currentRank);
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.Mastery2, currentRank);
	}
	
	/// <summary>
	/// Returns a coroutine the caller can yield on when the rank rose since the last experience
	/// change. Otherwise it returns null.
	/// </summary>
	public Coroutine TryLevelUp() {
		if(lastRank < currentRank)
			return Animate();
		return null;
	}

	/// <summary>
	/// Turns touch input on or off on every UICamera found in the scene.
	/// </summary>
	private void EnableInput (bool enable)
	{
		UICamera[] cameras = FindObjectsOfType<UICamera>();
		for(int i = 0; i < cameras.Length; i++)
			cameras[i].useTouch = enable;
	}

	private Coroutine Animate() {
		if(!isAnimatingProgress)
			return StartCoroutine(StartUpdatingProgress());
		return null;
	}

	IEnumerator StartUpdatingProgress ()
	{
		IsAnimatingProgress = true;
		EnableInput(false);

		// The level-up window runs only when experience reaches the requirement of the rank right
		// after lastRank. Touch input stays off until the window finishes or is skipped.
		if(ZenvonixData.RankDictionary.ContainsKey(lastRank + 1)){
			if(actualGP >= ZenvonixData.RankDictionary[lastRank + 1].RequiredEXP){
				yield return StartCoroutine(StartShowingLevelUp());
			}
		}

		EnableInput(true);
		IsAnimatingProgress = false;
	}

	IEnumerator StartShowingLevelUp ()
	{
		IsAnimatingProgress = true;
		infoRoot.SetActive(true);
		
		float t = 0, duration = 0.25f;
		infoWindowTweener.Reset();
		
		// A lastRank with no dictionary entry, such as the initial 0, falls back to rank 1 so the
		// lookup below succeeds.
		if(!ZenvonixData.RankDictionary.ContainsKey(lastRank))
			lastRank = 1;
		
		RankData data = ZenvonixData.RankDictionary[lastRank];
		
		infoLevel.text = lastRank >= ZenvonixData.RankDictionary.Count? "MAX": lastRank.ToString();
		infoTitle.text = data.TitleName;
		// Values below 1 are written as "0" because the "#,#" format turns zero into an empty
		// string. Values above 1,000,000,000 are capped at the text "999,999,999".
		if(actualGP < 1)
			infoGP.text = "0";
		else
			infoGP.text = actualGP > 1000000000? "999,999,999": ((int)actualGP).ToString("#,#");
		int bonus = data.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP);
		infoHP.text = bonus > 0? "+" + bonus : "-";
		bonus = data.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG);
		infoDMG.text = bonus > 0? "+" + bonus : "-";
		bonus = (int)(data.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA));
		infoEVA.text = bonus > 0? "+" + bonus : "-";
		bonus = (int)(data.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC));
		infoACC.text = bonus > 0? "+" + bonus : "-";
		
		infoWindowTweener.Tween();
		
		// Fades the background in over 0.25 s up to bgrAlpha. t is clamped so the last frame lands
		// exactly on 0.75.
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			infoBackground.alpha = t / duration * bgrAlpha;
			yield return null;
		}
		
		while(infoWindowTweener.IsTweening)
			yield return new WaitForSeconds(0.5f);
		
		// Up to this point the window shows the old rank. From here the level, the title and each
		// bonus that grew are swapped one after another to the new rank's values.
		RankData newData = ZenvonixData.RankDictionary[currentRank];
		
		bool isMaxed = currentRank >= ZenvonixData.RankDictionary.Count;
		
		AzureSoundManager2D.PlaySFX("SFX_Levelup");
		shieldTweener.Tween();
		lightSpin.SetActive(true);
		shieldLight.gameObject.SetActive(true);
		shieldLight.Play();
		

		yield return StartCoroutine(SwitchLabel(infoLevel, isMaxed? "MAX" : currentRank.ToString()));
		yield return StartCoroutine(SwitchLabel(infoTitle, newData.TitleName));
		if(newData.Bonus.HP > data.Bonus.HP) 
			yield return StartCoroutine(SwitchLabel(infoHP, "+" + (newData.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP))));
		if(newData.Bonus.DMG > data.Bonus.DMG) 
			yield return StartCoroutine(SwitchLabel(infoDMG, "+" + (newData.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG))));
		if(newData.Bonus.EVA > data.Bonus.EVA) 
			yield return StartCoroutine(SwitchLabel(infoEVA, "+" + (newData.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA))));
		if(newData.Bonus.ACC > data.Bonus.ACC) 
			yield return StartCoroutine(SwitchLabel(infoACC, "+" + (newData.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC))));

		// Yielding a null result from ShowGetBonus only waits one frame.
		yield return ShowGetBonus(true);
		IsAnimatingProgress = false;

		if(LeveledUp != null)
			LeveledUp();
	}
	
	/// <summary>
	/// Fades the label out over 0.33 s and sets the new text. It then fades the label back in while
	/// shrinking it from 1.3 times its size to its starting scale.
	/// </summary>
	private IEnumerator SwitchLabel(UILabel label, string newText) {
		float duration = 0.33f;
		float t = duration;
		Vector3 startScale = label.transform.localScale;
		Vector3 endScale = startScale * 1.3f;
		while(t > 0) {
			t -= Time.deltaTime;
			if(t < 0) t = 0;
			label.alpha = t / duration;
			yield return null;
		}
		
		label.text = newText;
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			label.alpha = t / duration;
			label.transform.localScale = Vector3.Lerp(endScale, startScale, t/duration);
			yield return null;
		}
	}
	
	public override Coroutine Show () {
		if(!isAnimatingProgress)
			return StartCoroutine(StartShowingInfo());
		return null;
	}

	/// <summary>
	/// Fills the info window from currentRank. Each bonus adds the rank's base value and the
	/// current upgrade bonus, and a total of zero or less shows "-". This also runs when an upgrade
	/// fires Upgraded.
	/// </summary>
	private void UpdateValue() {
		RankData data = ZenvonixData.RankDictionary[currentRank];
		
		infoLevel.text = currentRank >= ZenvonixData.RankDictionary.Count? "MAX": currentRank.ToString();
		infoTitle.text = data.TitleName;
		if(actualGP < 1)
			infoGP.text = "0";
		else
			infoGP.text = actualGP > 1000000000? "999,999,999": ((int)actualGP).ToString("#,#"); 
		int bonus = data.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP);
		infoHP.text = bonus > 0? "+" + bonus : "-";
		bonus = data.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG);
		infoDMG.text = bonus > 0? "+" + bonus : "-";
		bonus = (int)(data.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA));
		infoEVA.text = bonus > 0? "+" + bonus : "-";
		bonus = (int)(data.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC));
		infoACC.text = bonus > 0? "+" + bonus : "-";
	}

    /// <summary>
    /// Plays 4 effects after a level-up and none when the window is merely opened. When
    /// Data.LoadLevelup() returns false, the count becomes (currentRank - 1) * 4 instead, for
    /// example 8 at rank 3. It returns null when the count is zero or less.
    /// </summary>
    private Coroutine ShowGetBonus(bool leveledUp)
    {
        int effectCount = leveledUp ? 4 : 0;
        if (!Data.LoadLevelup())
            effectCount = (currentRank - 1) * 4;
        if (effectCount > 0)
            return levelBonus.Play(effectCount);
        return null;
    }
	
	/// <summary>
	/// Disables the level-up decorations, fills the values, and fades the background and panel in
	/// over 0.25 s while the tweeners run. It then waits for the window tween to finish before the
	/// bonus effect plays.
	/// </summary>
	IEnumerator StartShowingInfo ()
	{
		IsAnimatingProgress = true;
		ThrowMenuShownEvent(this, true);
		infoRoot.SetActive(true);
        lightSpin.SetActive(false);
		shieldLight.gameObject.SetActive(false);
		float t = 0, duration = 0.25f;
		infoWindowTweener.Reset();
		infoPaperTweener.Reset();
		UpdateValue();
		infoWindowTweener.Tween();
		infoPaperTweener.Tween();
		
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			infoBackground.alpha = t / duration * bgrAlpha;
			panel.alpha = t / duration;
			yield return null;
		}
		
		while(infoWindowTweener.IsTweening)
			yield return new WaitForSeconds(0.1f);

		yield return ShowGetBonus(false);
		IsAnimatingProgress = false;
	}
	
	public override Coroutine Hide () {
		if(!isAnimatingProgress)
			return StartCoroutine(StartHidingInfo());
		return null;
	}
	
	IEnumerator StartHidingInfo ()
	{
		IsAnimatingProgress = true;
		ThrowMenuShownEvent(this, false);

		// The fade runs 0.2 s longer than the window tween. The loops below also wait for both
		// tweeners before the root is deactivated.
		float duration = infoWindowTweener.Duration + 0.2f;
		float t = duration;
		infoWindowTweener.TweenBack();
		infoPaperTweener.TweenBack();
		while(t > 0) {
			t -= Time.deltaTime;
			if(t < 0) t = 0;
			infoBackground.alpha = t / duration * bgrAlpha;
			panel.alpha = t / duration;
			yield return null;
		}
		
		while(infoWindowTweener.IsTweening)
			yield return null;
		while(infoPaperTweener.IsTweening)
			yield return null;

		// The flag is cleared once the root is off, so a show cannot start before it.
		yield return null;
		infoRoot.SetActive(false);
		IsAnimatingProgress = false;
	}
}
