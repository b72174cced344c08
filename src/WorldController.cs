/*
 * Runs the campaign map. It builds the stage's map sprites, rulers and neutral garrisons, then
 * drives turns in which the player or the AI rulers attack, scout, riot or assassinate against
 * fortresses. Start waits for SetupWorld to set isLoaded, then either seeds a new campaign or
 * restores a saved one through LoadWorld and Parse, which read back the string ToString writes.
 * StartTurn, NextTurn and ChangeTurn move playerTurn through the rulers, with index 0 as the
 * player. On AI turns, Act builds attack requests that go through ProcessAttackRequest into
 * ApplyBattleResult, or out to the BattleSimulator scene when the player must fight. Update reads
 * taps and drags according to the current STATE, and the coroutines share enableInput,
 * selectedFortress, the notification timer and the camera fields, saving through SaveWorld after
 * most changes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[AddComponentMenu("World/WorldController")]
public class WorldController : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of each MoveCamera glide. The attack sequences also use it as the pause
    /// between the start of the march and the second camera move, and DoAssassinate uses it as a
    /// pause after its animation.
    /// </summary>
    private const float CAMERA_MOVE_DURATION = 0.3f;

    /// <summary>
    /// Input mode read by Update and set through ChangeState, which raises StateChanged. INVADE,
    /// SCOUT, RIOT and ASSASSINATE turn a fortress tap into their action, and ARRANGE forwards
    /// drags of positions and characters. Update has no case for ATTACK, so input does nothing
    /// while a battle sequence holds that state.
    /// </summary>
    public enum STATE
    {
        NORMAL,
        ARRANGE,
        INVADE,
        ATTACK,
        SCOUT,
        RIOT,
        ASSASSINATE
    }

    /// <summary>
    /// Four sprite holders taken from StageData. StartLoadingTexture adds a SpriteRenderer to entry
    /// part - 1 for parts 1 to 4.
    /// </summary>
    private GameObject[] MapParts;
    /// <summary>
    /// The two stage corners; AdjustCamera takes half the distance between them as the stage's
    /// half-width and half-height.
    /// </summary>
    private Transform topLeft;
    private Transform bottomRight;

    public Camera mainCamera;

    private float minOrthoSize;

    public Camera HUDCamera;

    /// <summary>
    /// deltas holds the stage's half-extents. boundary is that minus the camera's visible
    /// half-extent, which is how far the camera centre may move from the origin on each axis.
    /// </summary>
    private Vector3 boundary;
    private float aspectRatio;
    private Vector3 deltas;
    /// <summary>
    /// Bit masks built in Awake as 1 &lt;&lt; layer, so that a single raycast can test several
    /// layers when they are combined with |. fortressLayer is kept as a plain index so that a hit
    /// object's layer can be compared to it.
    /// </summary>
    private int guiLayerMask;
    private int fortressLayerMask;
    private int fortressLayer;
    private int overlayLayerMask;
    private int overlayLayer;
    private int positionLayerMask;
    private int characterLayerMask;
    /// <summary>
    /// Reassigned from Data.GetLastStage in LoadMapTexture, so the value 1 only lasts until the map
    /// loads.
    /// </summary>
    public int stage = 1;

    private Fortress selectedFortress;
    /// <summary>
    /// Each assignment moves the highlight from the old fortress to the new one and raises
    /// FortressChanged, even when the same fortress is assigned again. During the player's turn,
    /// and only when shouldShowSides is set, the sides panel is shown when the selection is cleared
    /// and hidden when a fortress is chosen.
    /// </summary>
    public Fortress SelectedFortress
    {
        get { return selectedFortress; }
        set
        {
            if (selectedFortress != null)
                selectedFortress.Highlight(false);

            selectedFortress = value;

            if (selectedFortress != null)
                selectedFortress.Highlight(true);

            if (FortressChanged != null)
                FortressChanged(selectedFortress);

            if (IsPlayerTurn && shouldShowSides)
                ShowSidesPanel(selectedFortress == null);
        }
    }

    private Fortress targetFortress;
    /// <summary>
    /// Set by Update in the INVADE state when the player taps a fortress other than the selected
    /// one.
    /// </summary>
    public Fortress TargetFortress
    {
        get { return targetFortress; }
        set { targetFortress = value; }
    }

    /// <summary>
    /// The selected fortress's enemy neighbours that are also in attackableForts, highlighted while
    /// in INVADE. OnInvasion rebuilds it, and it stays null until the first invasion.
    /// </summary>
    private List<Fortress> enemyNeighbors;
    /// <summary>
    /// Index into rulers of whoever is acting, with 0 as the player. ToString saves it as the last
    /// field, so a reload resumes the same ruler's turn.
    /// </summary>
    private int playerTurn;
    public bool IsPlayerTurn
    {
        get { return playerTurn == 0; }
    }

    /// <summary>
    /// Forts the player may attack, refreshed at the start of each player turn and shrunk by
    /// ClaimFortress. It is saved as indices into forts.
    /// </summary>
    private List<Fortress> attackableForts;

    /// <summary>
    /// Master gate for Update. Loading, notifications, turn changes and action animations clear it,
    /// and each of them restores it at its own end.
    /// </summary>
    private bool enableInput = true;
    public bool EnableInput
    {
        get { return enableInput; }
        set { enableInput = value; }
    }

    /// <summary>
    /// These four fields follow one touch from tap to release. lastObject is the fortress under the
    /// tap, and it is dropped once the drag has covered more than touchToleranceDistance, so a
    /// release only acts on a fortress if the touch stayed nearly still on it.
    /// </summary>
    private bool isDragging;
    private Vector3 lastMousePos;
    private float totalTouchDistance;
    private GameObject lastObject;

    /// <summary>
    /// Normalized sprite pivots for map parts 1 to 4. Part 1 is anchored at its bottom-right corner
    /// (1,0), part 2 at bottom-left, part 3 at top-right and part 4 at top-left.
    /// </summary>
    private Vector2[] pivotTable = new Vector2[]{
				new Vector2(1, 0),
				new Vector2(0, 0),
				new Vector2(1, 1),
				new Vector2(0, 1),
			};
    /// <summary>
    /// Drag scale: a screen delta is divided by the screen height and multiplied by this value, so
    /// dragging across the full screen height moves the camera 320 world units.
    /// </summary>
    private float normalLength = 320;
    /// <summary>
    /// Read once when the component is created, like the tolerance below.
    /// </summary>
    private Vector3 screenVector = new Vector3(Screen.width, Screen.height, 0);
    /// <summary>
    /// Scales 20 by screen width over 1136, giving 20 on a 1136-wide screen and about 33.8 on a
    /// 1920-wide one. Update compares it against the summed world-unit drag distance.
    /// </summary>
    private float touchToleranceDistance = Screen.width / 1136f * 20;

    private List<Ruler> rulers;
    private List<Fortress> forts;

    private TopBarController topBar;

    /// <summary>
    /// Set at the end of SetupWorld; Start polls it before doing any campaign work.
    /// </summary>
    private bool isLoaded = false;
    public bool IsLoaded
    {
        get { return isLoaded; }
    }

    /// <summary>
    /// Set by ShowGameOver and ShowVictory once the campaign data is deleted. It stops ChangeTurn
    /// and keeps battle results from saving again.
    /// </summary>
    private bool isEnded = false;
    /// <summary>
    /// Lets the SelectedFortress setter toggle the sides panel. Turn changes and the instant-win
    /// sequence clear it so that selection changes don't reopen the panel mid-sequence.
    /// </summary>
    private bool shouldShowSides;

    /// <summary>
    /// True for the whole run of ShowNotification. GoToCapital is ignored while it is set, and the
    /// game-over and victory coroutines wait on it.
    /// </summary>
    private bool isShowingNotif = false;
    public bool IsShowingNotif
    {
        get { return isShowingNotif; }
    }
    /// <summary>
    /// Multiplies the notification timer. StartTurn resets it to 1 for the player's turn, and
    /// ShowNotification resets it for player-turn and leprechaun notices. ReadInputNotif raises it
    /// to 2.5 on a click, and during AI turns that faster speed carries over to later
    /// notifications.
    /// </summary>
    private float notifSpeed = 1;
    private float notifT;

    private bool isCameraMoving = false;
    public bool IsCameraMoving
    {
        get { return isCameraMoving; }
    }
    /// <summary>
    /// Shared by CenterCamera and MoveCamera. CenterCamera writes the start and target and resets
    /// cameraT, and MoveCamera advances cameraT in seconds, easing the path through cameraCurve.
    /// </summary>
    private Vector3 startingPosCamera;
    private Vector3 targetPosCamera;
    private float cameraT;
    public AnimationCurve cameraCurve;

    private STATE state = STATE.NORMAL;

    public WorldOpeningController opening;
    public TurnTransitionController turnController;

    public UILabel brigade;
    public UILabel notifDesc;
    public tk2dSprite notifFlag;
    public UI2DSprite notifLepre;
    public AzurePositionTweener notifTweener;

    public Transform notifAnchor1;
    public Transform notifAnchor2;
    public Transform notifAnchor3;
    public UIPanel notifPanel;

    /// <summary>
    /// Filled by the Ruler.RulerDefeated handler. The battle sequences read it once to show "Has
    /// defeated" and then clear it.
    /// </summary>
    private Ruler lastDefeatedRuler;

    public UIPanel scoutPanel;
    public UIPanel scoutCancel;
    public AzureTweener[] scoutTweeners;
    /// <summary>
    /// True while ShowScout runs. OnScout then changes state without starting a second panel
    /// animation; the riot and assassinate flags below do the same for their panels.
    /// </summary>
    private bool isAnimatingScout;
    private ScoutAnimationController scoutController;

    public UIPanel riotPanel;
    public UIPanel riotCancel;
    public AzureTweener[] riotTweeners;
    private bool isAnimatingRiot;
    private RiotAnimationController riotController;

    public UIPanel assassinatePanel;
    public UIPanel assassinateCancel;
    public AzureTweener[] assassinateTweeners;
    private bool isAnimatingAssassin;
    private AssassinateAnimationController assassinController;

    /// <summary>
    /// Outside listeners drive the HUD from these events; each is raised only after a null check,
    /// so having no subscriber is allowed.
    /// </summary>
    public event System.Action<Fortress> FortressChanged;
    public event System.Action<bool> TurnChanged;
    public event System.Action<List<Fortress>> AttackablesChanged;
    public event System.Action<GameObject, bool> ObjectDragged;

    public event System.Action LoadingFinished;
    public event System.Action FortressClaimed;
    public event System.Action<Fortress, bool> CapitalClaimed;
    public event System.Action<bool> NotifShown;
    public event System.Action<bool> EnteringBattle;
    public event System.Action<bool> FortressUpgradeAnimated;
    public event System.Action<STATE> StateChanged;
    public event System.Action<Ruler> RulerChanged;
    public event System.Action PhaseChanged;
    public event System.Action<bool> WeatherChangeAnimated;
    public event System.Action<bool> TopGUIChanged;
    public event System.Action<bool> ShowIssued;

    /// <summary>
    /// Set for the whole of StartUpgradingFortress. Act polls it so that an AI attack or the end of
    /// a turn waits for upgrade animations.
    /// </summary>
    private bool isUpgradingFortress;
    public bool IsUpgradingFortress
    {
        get { return isUpgradingFortress; }
    }
    /// <summary>
    /// Fortresses whose upgrades are still waiting to animate, in the order they arrived; the head
    /// is removed only after its animation finishes.
    /// </summary>
    private List<Fortress> fortUpgradeQueue = new List<Fortress>();

    /// <summary>
    /// waiting holds the leprechaun notification open and holds ChangeTurn at the end of a round.
    /// waitingTutorial is driven by TutorialLeprechaun.Shown and holds ChangeTurn in the same spot.
    /// </summary>
    private bool waiting;
    private bool waitingTutorial;

    /// <summary>
    /// Started by HandleWeatherChanged, so that StartTurn can wait for the highlight after the
    /// clock update that raised it.
    /// </summary>
    private Coroutine weatherHighlightAnimation;

    /// <summary>
    /// Assigned in Awake, so when several instances wake, the last one to do so is the one
    /// returned.
    /// </summary>
    private static WorldController instance;
    public static WorldController Instance
    {
        get { return instance; }
    }

    public GameObject fortressReleaseButton;
    public ClockController clockController;
    private LeprechaunController leprechaunController;
    private UnitMarchController marchController;
    private HintPanelController hintController;
    private QuestEventController questController;
    private WorldStagePopupController popupController;
    private UnitFormationController formationController;
    private TutorialTactics tutorTacticsController;

	private void ShowSidesPanel(bool show)
	{
		if (ShowIssued != null)
			ShowIssued(show);
	}

	
    /// <summary>
    /// Toggles useTouch on every UICamera found in the scene at the time of the call. This keeps
    /// NGUI widgets from taking touches during action animations.
    /// </summary>
    private void EnableGUIInput(bool enable)
    {
        UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
        foreach(UICamera uiCamera in cameras)
            uiCamera.useTouch = enable;
    }

	/// <summary>
	/// Builds the layer masks, caches the scene controllers, then instantiates the stage prefab
	/// named after the last stage number. Start does no campaign work until SetupWorld has run with
	/// that stage's data.
	/// </summary>
	private void Awake()
	{
		instance = this;

		guiLayerMask = 1 << LayerMask.NameToLayer("GUI");

		fortressLayer = LayerMask.NameToLayer("Fortress");
		fortressLayerMask = 1 << fortressLayer;

		overlayLayer = LayerMask.NameToLayer("Overlay");
		overlayLayerMask = 1 << overlayLayer;

		positionLayerMask = 1 << LayerMask.NameToLayer("BattlePosition");

        characterLayerMask = 1 << LayerMask.NameToLayer("Character");

        attackableForts = new List<Fortress>();

		topBar = FindObjectOfType<TopBarController>();		
		marchController = FindObjectOfType<UnitMarchController>();
		hintController = FindObjectOfType<HintPanelController>();
		questController = FindObjectOfType<QuestEventController>();
		popupController = FindObjectOfType<WorldStagePopupController>();
		tutorTacticsController = FindObjectOfType<TutorialTactics>();		

		scoutController = FindObjectOfType<ScoutAnimationController>();
		riotController = FindObjectOfType<RiotAnimationController>();
		assassinController = FindObjectOfType<AssassinateAnimationController>();

		formationController = FindObjectOfType<UnitFormationController>();

        Instantiate(Resources.Load("Stages/Stage" + Data.GetLastStage(), typeof(GameObject)));
    }
	
	/// <summary>
	/// The order matters here. forts must be filled before RandomizeNeutralForts walks it, rulers
	/// must exist before AssignTopBarRuler reads rulers[0], and isLoaded is set last so that Start
	/// cannot go ahead with a half-built world.
	/// </summary>
	public void SetupWorld(StageData stageData)
    {
        MapParts = stageData.MapParts;

		topLeft = stageData.topLeft;
		bottomRight = stageData.bottomRight;		

		forts = new List<Fortress>();
		// Fortress indices used in saves, attackable lists and battle results are positions in
		// this list, so Parse depends on the search returning the fortresses in the same order
		// each time.
		Fortress[] loads = FindObjectsOfType(typeof(Fortress)) as Fortress[];
		for (int i = 0; i < loads.Length; i++)
            forts.Add(loads[i]);

		LoadMapTexture();

		minOrthoSize = ZenvonixConstants.STAGE_MIN_ORTHO;
		mainCamera.orthographicSize = minOrthoSize;

		GenerateRulers(stageData);

        AssignTopBarRuler(rulers[0]);

        RandomizeNeutralForts();

        isLoaded = true;
    }

    /// <summary>
    /// Stage numbers of 0 or below load the map for stage 1. Each of the four parts loads in its
    /// own coroutine, and LoadingController.WaitFor is given each coroutine.
    /// </summary>
    private void LoadMapTexture()
    {
        stage = Data.GetLastStage();
        int loadStage = stage;
        if (loadStage <= 0)
            loadStage = 1;

        for (int i = 0; i < 4; i++)
            LoadingController.WaitFor(StartCoroutine(StartLoadingTexture(loadStage, i + 1)));
    }

    private IEnumerator StartLoadingTexture(int stage, int part)
    {
        // Screens taller than 1080 pixels get the HD image at 2.4 pixels per unit. A 1080 screen
        // gets the SD image at 1 pixel per unit.
        bool isHD = Screen.height > 1080;

        float offset = 1;
        float ppu = isHD ? 2.4f : 1;
        // For part 3 on an HD screen the name ends in "-3HD.jpg", with the map name taken from
        // MAP_FILE_NAME for this stage.
        string path = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/map" + ZenvonixConstants.MAP_FILE_NAME[stage] + "-" + part + (isHD ? "HD" : "SD") + ".jpg";
        WWW www = new WWW(path);
        yield return www;

        if (www.error == null)
        {
            // A 2x2 placeholder texture; LoadImageIntoTexture resizes it to the decoded JPEG.
            Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
            tex.wrapMode = TextureWrapMode.Repeat;
            www.LoadImageIntoTexture(tex);

            GameObject go = MapParts[part - 1];
            // The rect starts at pixel 1 and is one pixel shorter on each axis, so the first row
            // and column are left out. The pivot for this part comes from pivotTable, and the last
            // argument is an extrude of 1.
            Sprite sprite = Sprite.Create(tex, new Rect(offset, offset, tex.width - offset, tex.height - offset), pivotTable[part - 1], ppu, 1);
            go.AddComponent<SpriteRenderer>().sprite = sprite;
            go.transform.localScale = Vector3.one;

            tex = null;
        }
        else
        {
            // On a failed request the part is left without a SpriteRenderer, and only a warning is
            // logged.
            Debug.LogWarning("map" + stage + " not found");
        }
        www.Dispose();
    }

    /// <summary>
    /// Each ruler takes one fortress group from the stage data, and the first fortress of that
    /// group becomes its capital. Groups are drawn at random, or in order during the tutorial or on
    /// stage 13. Each drawn group is removed, so no two rulers share one. Heroes and weapon ranks
    /// are set per ruler index, not per group.
    /// </summary>
    private void GenerateRulers(StageData data)
    {
        bool isTutorial = !Data.IsFinishedTutorial();
        bool isOrcFreePlay = Data.GetLastStage() == 13;

        int rulerCount = data.RulerCount;        
        rulers = new List<Ruler>(rulerCount);        

		List<Fortress[]> fortresses = new List<Fortress[]>(rulerCount);
        for (int i = 0; i < rulerCount; i++)
            fortresses.Add(data.rulers[i].fortresses);

        // Hero-category unit IDs other than 24. Each hero given to a ruler is removed from the
        // list, so later rulers draw from the ones that remain.
        List<int> playableHeroes = new List<int>(rulerCount * 2);
        foreach (KeyValuePair<int, UnitData> kvp in ZenvonixData.UnitDictionary)
        {
            if (kvp.Value.Category == ZenvonixConstants.UNIT_CATEGORY_HERO)
            {
                if (kvp.Value.ID == 24)
                    continue;
                playableHeroes.Add(kvp.Value.ID);
            }
        }

        for (int i = 0; i < rulerCount; i++)
        {
            RulerData rd = data.rulers[i];

            Ruler ruler = new Ruler();
            ruler.SetRulerID(i + 1);            

            // Random.Range with integers excludes the upper bound. With four groups the first
            // ruler picks an index from 0 to 3 and the second from 0 to 2, because the list
            // shrinks by one each time.
            int groupIndex = isTutorial ? 0 : Random.Range(0, fortresses.Count);
            if (isOrcFreePlay)
                groupIndex = 0;

            ruler.SetInitialFortresses(fortresses[groupIndex]);
            ruler.SetInitialCapital(fortresses[groupIndex][0]);
            fortresses.RemoveAt(groupIndex);

            rulers.Add(ruler);            

            // The player ruler takes its two heroes and their equipment from storage, and those
            // heroes are removed from the AI pool. It also gets its stored EP (1 during the
            // tutorial), three of item 1 and three of item 5.
            if (i == 0)
            {                                
                Data.SaveCampaignHero(0, Data.GetCampaignHero(0));
                Data.SaveCampaignHero(1, Data.GetCampaignHero(1));

                for (int h = 0; h < 2; h++)
                {
                    int hero = Data.GetCampaignHero(h);
                    HeroPair hp = new HeroPair(hero, Data.LoadHeroEquipment(hero), 0);
                    ruler.SetHero(h, hp);
                    playableHeroes.Remove(hero);
                }
                ruler.SetEP(Data.LoadAP());

                if (isTutorial)
                    ruler.EP = 1;

                ruler.AddItem(1);
                ruler.AddItem(1);
                ruler.AddItem(1);

                ruler.AddItem(5);
                ruler.AddItem(5);
                ruler.AddItem(5);
            }
            else
            {
                for (int h = 0; h < 2; h++)
                {
                    // On stage 13 the second ruler's first hero is fixed to ID 24, with equipment
                    // drawn from Equipments[5].
                    if (isOrcFreePlay && i == 1 && h == 0)
                    {
                        int heroID = 24;
                        int eq = Random.Range(0, ZenvonixData.Equipments[5].Length);
                        HeroPair hp = new HeroPair(heroID, ZenvonixData.Equipments[5][eq].ID, 0);
                        ruler.SetHero(h, hp);
                    }
                    else
                    {
                        // Other AI heroes are drawn from what is left of the pool. Their equipment
                        // comes from the table for their weapon rank minus one, so weaponRank 3
                        // draws from Equipments[2].
                        int hero = playableHeroes[Random.Range(0, playableHeroes.Count)];

                        int eq = Random.Range(0, ZenvonixData.Equipments[rd.weaponRank - 1].Length);
                        HeroPair hp = new HeroPair(hero, ZenvonixData.Equipments[rd.weaponRank - 1][eq].ID, 0);
                        ruler.SetHero(h, hp);
                        playableHeroes.Remove(hero);
                    }
                }
            }
        }
    }

    public void AssignTopBarRuler(Ruler ruler)
    {
        topBar.UpdateRuler(ruler);
        ruler.OnPopulationChanged();
    }

    /// <summary>
    /// Owner 0 marks a neutral fortress. Only those get random garrisons; ruler forts are stocked
    /// in Start.
    /// </summary>
    private void RandomizeNeutralForts()
    {
        for (int i = 0; i < forts.Count; i++)
        {
            if (forts[i].Owner == 0)
                RandomizeFort(forts[i]);
        }
    }

    /// <summary>
    /// With integer Random.Range upper bounds excluded, difficulty 0 gives 1 or 2 bandits of level
    /// 1-2, 1 gives 2-3 bandits of level 1-3, 2 gives 3-4 of level 2-3, 3 gives 3-5 of level 2-4,
    /// and 4 gives 3-5 of level 2-5. Difficulty 5 fills four slots with two melee and two ranged
    /// units at level 5, and 6 places two of unit 23. Any other difficulty leaves the fort as it
    /// is.
    /// </summary>
    private void RandomizeFort(Fortress fort)
    {
        int quantity = 1;
        switch (fort.difficulty)
        {
            case 0:
                quantity = Random.Range(1, 3);
                for (int i = 0; i < quantity; i++)
                    fort.AssignUnit(CreateRandomBandit(1, 2), i);
                break;
            case 1:
                quantity = Random.Range(2, 4);
                for (int i = 0; i < quantity; i++)
                    fort.AssignUnit(CreateRandomBandit(1, 3), i);
                break;
            case 2:
                quantity = Random.Range(3, 5);
                for (int i = 0; i < quantity; i++)
                    fort.AssignUnit(CreateRandomBandit(2, 3), i);
                break;
            case 3:
                quantity = Random.Range(3, 6);
                for (int i = 0; i < quantity; i++)
                    fort.AssignUnit(CreateRandomBandit(2, 4), i);
                break;
            case 4:
                quantity = Random.Range(3, 6);
                for (int i = 0; i < quantity; i++)
                    fort.AssignUnit(CreateRandomBandit(2, 5), i);
                break;
            case 5:
                fort.AssignUnit(CreateRandomMeleeUnit(5), 0);
                fort.AssignUnit(CreateRandomMeleeUnit(5), 1);
                fort.AssignUnit(CreateRandomRangedUnit(5), 2);
                fort.AssignUnit(CreateRandomRangedUnit(5), 3);
                break;
            case 6:
                fort.AssignUnit(new Character(23, 5, 5, 5), 0);
                fort.AssignUnit(new Character(23, 5, 5, 5), 1);
                break;
        }
    }

    /// <summary>
    /// Picks one of two bandit IDs by coin flip. Level and damagedFactor are drawn separately from
    /// min to max inclusive, because of the max + 1 bound, and damagedFactor fills both of the last
    /// constructor arguments.
    /// </summary>
    private Character CreateRandomBandit(int min, int max)
    {
        int bandit = AzureRNG.FlipCoin() ? 17 : 19;
        int level = Random.Range(min, max + 1);
        int damagedFactor = Random.Range(min, max + 1);
        return new Character(bandit, level, damagedFactor, damagedFactor);
    }

    /// <summary>
    /// Difficulties below 1 are raised to 1. The unit ID is drawn uniformly from MELEE_ID, and the
    /// difficulty fills the level and both factor arguments.
    /// </summary>
    private Character CreateRandomMeleeUnit(int difficulty)
    {
        if (difficulty < 1)
            difficulty = 1;

        int meleeID = ZenvonixConstants.MELEE_ID[Random.Range(0, ZenvonixConstants.MELEE_ID.Length)];
        return new Character(meleeID, difficulty, difficulty, difficulty);
    }

    private Character CreateRandomRangedUnit(int difficulty)
    {
        if (difficulty < 1)
            difficulty = 1;

        int rangedID = ZenvonixConstants.RANGED_ID[Random.Range(0, ZenvonixConstants.RANGED_ID.Length)];
        return new Character(rangedID, difficulty, difficulty, difficulty);
    }
	
	/// <summary>
	/// Subscribes to static events from other controllers, which OnDestroy removes again. It then
	/// keeps input off and polls isLoaded once per frame, then takes the new-campaign path or the
	/// saved one, and finally starts the tutorial either way.
	/// </summary>
	private IEnumerator Start()
	{
		AzureSoundManager2D.PlayBGM(ZenvonixSounds.STAGE_BGM[(ZenvonixConstants.STAGES)Data.GetLastStage()]);
        AzureSoundManager2D.SetBGMVolume(1f, 1f);

        LoadingController.LoadingStarted += DisableInputs;
		Fortress.FortressUpgraded += HandleFortressUpgraded;

		Ruler.RulerDefeated += HandleRulerDefeated;

		// leprechaun handlers
		LeprechaunController.LeprechaunShowing += HandleLeprechaunShowing;
		TutorialLeprechaun.Shown += HandleShown;

        ClockController.WeatherChanged += HandleWeatherChanged;

        InvadeButton.ButtonPressed += OnInvasion;
        ScoutButton.Pressed += OnScout;
		RiotButton.Pressed += OnRiot;
		AssassinateButton.Pressed += OnAssassinate;

        enableInput = false;
        
		while (!isLoaded)
            yield return null;

		// A new campaign with nothing stored: it connects castles, computes the AI fortress
		// distances, stocks every ruler, runs the stage popups and the opening, then plays the
		// first turn.
		if (!Data.HasCampaign())
        {
            for (int i = 0; i < rulers.Count; i++)
            {
                if(!rulers[i].IsDefeated)
                    rulers[i].UpdateConnectedCastles();
            }

            if (LoadingFinished != null)
                LoadingFinished();

            ZenvonixAI.CalculateFortressDistances(forts, rulers);

            // Every ruler gets the starting resources and crown, plus a random favourite index
            // drawn from the count of FAVORITES.
            for (int i = 0; i < rulers.Count; i++)
            {
                Ruler ruler = rulers[i];
                ruler.AddResources(ZenvonixConstants.CAMPAIGN_STARTING_RESOURCES);
                ruler.Crown = ZenvonixConstants.CAMPAIGN_STARTING_CROWN;
                int favorite = AzureRNG.PickRandomIndex(ZenvonixAIConstants.FAVORITES.Count);
                ruler.SetFavorite(favorite);

                // Each owned fort gets two units, each added to the ruler's pool and then picked
                // out into a slot. The fort at index 1 gets units 4 and 3, and every other fort
                // gets 1 and 2, so a ruler with three forts has 1/2, 4/3 and 1/2.
                List<Fortress> rulerForts = ruler.Forts;
                for (int j = 0; j < rulerForts.Count; j++)
                {
                    bool isSecondFort = j == 1;
                    int unitID = isSecondFort ? 4 : 1;
                    ruler.AddNewUnit(unitID);
                    rulerForts[j].AssignUnit(ruler.PickUnit(unitID), 0);

                    unitID = isSecondFort ? 3 : 2;
                    ruler.AddNewUnit(unitID);
                    rulerForts[j].AssignUnit(ruler.PickUnit(unitID), 1);
                }

                // During the tutorial the player also gets units 1, 2, 4, 3 and 3 in the pool, and
                // the capital's slots 0 to 2 are filled by picking units 9, 12 and 2.
                if (i == 0 && !Data.IsFinishedTutorial())
                {
                    ruler.AddNewUnit(1);
                    ruler.AddNewUnit(2);
                    ruler.AddNewUnit(4);
                    ruler.AddNewUnit(3);
                    ruler.AddNewUnit(3);

                    ruler.Capital.AssignUnit(ruler.PickUnit(9), 0);
                    ruler.Capital.AssignUnit(ruler.PickUnit(12), 1);
                    ruler.Capital.AssignUnit(ruler.PickUnit(2), 2);
                }
            }

            // The duelist check is told whether another popup is pending. Each step is waited on
            // only when the popup controller returns a coroutine.
            bool hasPopup = popupController.PopUpAvailable();

            Coroutine duelist = popupController.CheckDuelist(!hasPopup);
            if (duelist != null) yield return duelist;

            Coroutine popup = popupController.CheckPopup();
            if (popup != null) yield return popup;
            
            opening.Show();
            while (opening.IsAnimating)
                yield return null;
            yield return StartCoroutine(StartTurn());

            Coroutine tactic = tutorTacticsController.Show();
            if (tactic != null)
                yield return tactic;
        }
        else
        {
            // A saved campaign skips the opening animation and is rebuilt by LoadWorld.
            opening.InstantHide();
            yield return StartCoroutine(LoadWorld());
        }

        TutorialController.Begin();
    }

    /// <summary>
    /// Removes every handler added in Start, so the static events don't call into a destroyed
    /// controller. It also clears the AI distance data that Start computed.
    /// </summary>
    private void OnDestroy()
    {
        LoadingController.LoadingStarted -= DisableInputs;
        Fortress.FortressUpgraded -= HandleFortressUpgraded;

        Ruler.RulerDefeated -= HandleRulerDefeated;

        LeprechaunController.LeprechaunShowing -= HandleLeprechaunShowing;
        TutorialLeprechaun.Shown -= HandleShown;

        ClockController.WeatherChanged -= HandleWeatherChanged;  

        InvadeButton.ButtonPressed -= OnInvasion;
        ScoutButton.Pressed -= OnScout;
		RiotButton.Pressed -= OnRiot;
		AssassinateButton.Pressed -= OnAssassinate;

        ZenvonixAI.ClearFortressDistances();
    }

	/// <summary>
	/// ON enters ASSASSINATE and OFF returns to NORMAL, each only if the state actually changes.
	/// The panel animation starts only when none is running, so a toggle during an animation
	/// changes the state without replaying it.
	/// </summary>
	private void OnAssassinate(AssassinateButton.ACTION act)
	{
        switch (act)
        {
            case AssassinateButton.ACTION.ASSASSINATE_ON:
                if (state != STATE.ASSASSINATE)
                {
                    ChangeState(STATE.ASSASSINATE);
                    if (!isAnimatingAssassin)
                        StartCoroutine(ShowAssassin(true, true));
                }
                break;
            case AssassinateButton.ACTION.ASSASSINATE_OFF:
                if (state == STATE.ASSASSINATE)
                {
                    ChangeState(STATE.NORMAL);
                    if (!isAnimatingAssassin)
                        StartCoroutine(ShowAssassin(false, true));
                }
                break;
        }
	}	
	
	/// <summary>
	/// Plays every tweener back, then waits on the last one in the array.
	/// </summary>
	private IEnumerator HideAssassin()
	{
		AzureTweener tween = null;
		for(int i=0;i<assassinateTweeners.Length;i++)
		{
			tween = assassinateTweeners[i];
			tween.TweenBack();
		}		
		while(tween.IsTweening)
			yield return null;
	}
	
	/// <summary>
	/// For show, the panel is activated at the origin, its widgets are made non-static so they
	/// refresh, and every non-empty fort the player doesn't own is highlighted and labelled. For
	/// hide, the panel is parked at y 5000, made static and deactivated once the first tweener
	/// stops, and the sides panel returns. withIcon false leaves the target icons alone, which
	/// DoAssassinate uses after it has already cleared them.
	/// </summary>
	private IEnumerator ShowAssassin(bool show, bool withIcon)
	{
        isAnimatingAssassin = true;
		if(show)
		{
            ShowSidesPanel(false);

			assassinatePanel.gameObject.SetActive(true);
			assassinatePanel.widgetsAreStatic = false;			
			assassinatePanel.transform.localPosition = Vector3.zero;
		}
		
		for(int i=0;i<assassinateTweeners.Length;i++)
		{
			if(show)
			{
				assassinateTweeners[i].Reset();
				assassinateTweeners[i].Tween();
			}
			else
				assassinateTweeners[i].TweenBack();
		}

        // The target list is rebuilt from current ownership and garrisons on each call.
        List<Fortress> targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsEmpty).ToList();
        for(int i=0;i<targets.Count;i++)
        {
            targets[i].Highlight(show);
            if (!withIcon)
                continue;

            if (show)
                assassinController.ShowIcon(targets[i]);
            else
                assassinController.HideIcon(targets[i]);
        }

		if(show)
			LevelUnitLabelController.Show(targets);
		else
			LevelUnitLabelController.Hide();

		while(assassinateTweeners[0].IsTweening)
			yield return null;

		if(!show)
		{
            for (int i = 0; i < targets.Count; i++)
				targets[i].Highlight(false);

			assassinatePanel.transform.localPosition = new Vector3(0, 5000, 0);
			assassinatePanel.widgetsAreStatic = true;
			assassinatePanel.gameObject.SetActive(false);

            ShowSidesPanel(true);
		}

        isAnimatingAssassin = false;
	}
	
	/// <summary>
	/// Spends the EP before the outcome is known. One chance roll kills a random unit, and a second
	/// roll with the same chance kills another if any remain. Killed heroes lose a life and go back
	/// to their ruler's pool while lives remain. The world is saved before any animation runs, then
	/// the camera, panel and animation play in order.
	/// </summary>
	private IEnumerator DoAssassinate(Fortress f)
	{
		// Captured at the start, because input and panels are restored only when the player
		// started the action.
		bool player = IsPlayerTurn;
        // The back button stays off until the sequence ends, for both player and AI callers.
        AndroidBackButtonController.instance.isActive = false;
		if(player)
		{
			enableInput = false;
			EnableGUIInput(false);
			for(int i=0;i<forts.Count;i++)
			{
				if(forts[i] == f)
					continue;
				forts[i].Highlight(false);
			}
		}

		LevelUnitLabelController.Hide();		
		List<Fortress> toShow = new List<Fortress>();
		toShow.Add(f);
		LevelUnitLabelController.Show(toShow);

		GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_ASSASSINATE_COST);

		bool success = AzureRNG.TryChance(ZenvonixConstants.ASSASSINATE_CHANCE);

		if (success)
		{
			// Requires at least one unit. The AI caller only passes non-empty forts.
			List<Character> living = f.Units.Where(u => u != null).ToList();
			int index = AzureRNG.PickRandomIndex(living.Count);
			Character killedFirst = living[index];
			living.RemoveAt(index);

			// living is a compacted copy, so the victim's real slot is found again in Units.
			index = f.Units.IndexOf(killedFirst);
			f.AssignUnitNoUpdate(null, index);

			// Killed heroes are matched by ID against Hero1, then Hero2. A neutral fort (Owner 0)
			// has no ruler, so its heroes are not tracked.
			if (killedFirst.IsHero)
			{
				Ruler defenderRuler = f.Owner > 0 ? GetRuler(f.Owner - 1) : null;
				if (defenderRuler != null)
				{
					if (defenderRuler.Hero1ID == killedFirst.ID)
					{
						// The hero pair is read through the property, changed and assigned back,
						// so the change reaches the ruler.
						HeroPair hero1 = defenderRuler.Hero1;
						hero1.deathCount++;
						hero1.life--;
						defenderRuler.Hero1 = hero1;
						if (hero1.life > 0)
						{
							defenderRuler.AddUnit(killedFirst, false);
						}
					}
					else if (defenderRuler.Hero2ID == killedFirst.ID)
					{
						HeroPair hero2 = defenderRuler.Hero2;
						hero2.deathCount++;
						hero2.life--;
						defenderRuler.Hero2 = hero2;
						if (hero2.life > 0)
						{
							defenderRuler.AddUnit(killedFirst, false);
						}
					}
				}
			}

			// Both rolls use the same chance, so two kills need both rolls to succeed and at least
			// one unit left after the first kill.
			bool another = AzureRNG.TryChance(ZenvonixConstants.ASSASSINATE_CHANCE);

			if (another && living.Count > 0)
			{
				index = AzureRNG.PickRandomIndex(living.Count);
				Character killedSecond = living[index];

				index = f.Units.IndexOf(killedSecond);
				f.AssignUnitNoUpdate(null, index);

				if (killedSecond.IsHero)
				{
					Ruler defenderRuler = f.Owner > 0 ? GetRuler(f.Owner - 1) : null;
					if (defenderRuler != null)
					{
						if (defenderRuler.Hero1ID == killedSecond.ID)
						{
							HeroPair hero1 = defenderRuler.Hero1;
							hero1.deathCount++;
							hero1.life--;
							defenderRuler.Hero1 = hero1;
							if (hero1.life > 0)
							{
								defenderRuler.AddUnit(killedSecond, false);
							}
						}
						else if (defenderRuler.Hero2ID == killedSecond.ID)
						{
							HeroPair hero2 = defenderRuler.Hero2;
							hero2.deathCount++;
							hero2.life--;
							defenderRuler.Hero2 = hero2;
							if (hero2.life > 0)
							{
								defenderRuler.AddUnit(killedSecond, false);
							}
						}
					}
				}
			}

			// Compacts the slots emptied by AssignUnitNoUpdate in one pass after all kills.
			f.OrganizeUnits();
		}

		// Saved before the animations, so the outcome and the EP cost are stored even if the scene
		// is left during playback.
		SaveWorld();

		assassinController.HideAllExcept(f);
		yield return GoToFortress(f);
		yield return StartCoroutine(HideAssassin());
		yield return assassinController.PlayAnimation(f, success);
		LevelUnitLabelController.Hide();
		LevelUnitLabelController.Show(toShow);
		
		yield return new WaitForSeconds(CAMERA_MOVE_DURATION);

		f.UpdateSprite();
		SelectedFortress = null;
		assassinController.HideAll();
		
		// A player action replays the panel hide without icons, turns input back on and returns to
		// NORMAL. An AI action only clears the unit labels.
		if(player)
		{
			yield return StartCoroutine(ShowAssassin(false, false));
			enableInput = true;			
			EnableGUIInput(true);
			ChangeState(STATE.NORMAL);
        }
        else
        {
            LevelUnitLabelController.Hide();
        }
        AndroidBackButtonController.instance.isActive = true;
    }
	
	private void OnRiot(RiotButton.ACTION act)
	{
        print("on riot " + act);
		switch(act)
		{
            case RiotButton.ACTION.RIOT_ON:
                    if (state != STATE.RIOT)
                    {
                        ChangeState(STATE.RIOT);
                        if (!isAnimatingRiot)
                            StartCoroutine(ShowRiot(true, true));
                    }                
                    break;
            case RiotButton.ACTION.RIOT_OFF:
                    if (state == STATE.RIOT)
                    {
                        ChangeState(STATE.NORMAL);
                        if (!isAnimatingRiot)
                            StartCoroutine(ShowRiot(false, true));
                    }
                break;
		}
	}	
	
	private IEnumerator HideRiot()
	{
		AzureTweener tween = null;
		for(int i=0;i<riotTweeners.Length;i++)
		{
			tween = riotTweeners[i];
			tween.TweenBack();
		}		
		while(tween.IsTweening)
			yield return null;
	}
	
	/// <summary>
	/// Targets are forts the player doesn't own that are not already rioted; empty and neutral
	/// forts are included. Otherwise the panel flow matches ShowAssassin.
	/// </summary>
	private IEnumerator ShowRiot(bool show, bool withIcon)
	{
        isAnimatingRiot = true;
        if (show)
        {
            ShowSidesPanel(false);

            riotPanel.gameObject.SetActive(true);
            riotPanel.widgetsAreStatic = false;
            riotPanel.transform.localPosition = Vector3.zero;            
        }

        for (int i = 0; i < riotTweeners.Length; i++)
        {
            if (show)
            {
                riotTweeners[i].Reset();
                riotTweeners[i].Tween();
            }
            else
                riotTweeners[i].TweenBack();
        }

        List<Fortress> targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsRioted).ToList();

        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].Highlight(show);
            if (!withIcon)
                continue;

            if (show)
                riotController.ShowIcon(targets[i]);
            else
                riotController.HideIcon(targets[i]);
        }

        if (show)
            LevelUnitLabelController.Show(targets);
        else
            LevelUnitLabelController.Hide();

		while(riotTweeners[0].IsTweening)
			yield return null;

		if(!show)
		{
            for (int i = 0; i < targets.Count; i++)
					targets[i].Highlight(false);

			riotPanel.transform.localPosition = new Vector3(0, 5000, 0);
			riotPanel.widgetsAreStatic = true;
            ShowSidesPanel(true);
			riotPanel.gameObject.SetActive(false);
		}

        isAnimatingRiot = false;
	}
	
	/// <summary>
	/// The success chance is read from RIOT_CHANCE at the count of non-null units in the fort, so a
	/// fort holding 3 units uses RIOT_CHANCE[3]. EP is spent either way, but the world is saved
	/// here only on success. SetRiot receives the ruler count, and ProgressRiot advances every riot
	/// each time a turn ends.
	/// </summary>
	private IEnumerator DoRiot(Fortress f)
	{
		bool player = IsPlayerTurn;
        AndroidBackButtonController.instance.isActive = false;
        // Only a player riot turns input off, dims the other forts and narrows the labels to the
        // target. AI riots from Act skip that.
        if (player)
		{
			enableInput = false;
			EnableGUIInput(false);
			for(int i=0;i<forts.Count;i++)
			{
				if(forts[i] == f)
					continue;
				forts[i].Highlight(false);
			}	

            LevelUnitLabelController.Hide();
            List<Fortress> toShow = new List<Fortress>();
            toShow.Add(f);
            LevelUnitLabelController.Show(toShow);			
		}
		GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_RIOT_COST);
		bool success = AzureRNG.TryChance(ZenvonixConstants.RIOT_CHANCE[f.Units.Where(u=>u!=null).Count()]);
		if(success)
		{
            f.SetRiot(rulers.Count);
			SaveWorld();
		}		
		
		riotController.HideAllExcept(f);
		yield return GoToFortress(f);
		yield return StartCoroutine(HideRiot());		
		yield return riotController.PlayAnimation(f, success);
		SelectedFortress = null;		
		riotController.HideAll();

        if (player)
        {
            yield return StartCoroutine(ShowRiot(false, false));
            f.Highlight(false);
            enableInput = true;
            EnableGUIInput(true);
            ChangeState(STATE.NORMAL);
        }        
        AndroidBackButtonController.instance.isActive = true;
    }

	/// <summary>
	/// Scouting lasts a single player turn: NextTurn clears every flag when the player's turn ends.
	/// </summary>
	private void ResetScout()
	{
		for(int i=0;i<forts.Count;i++)
			forts[i].IsScouted = false;
	}

    /// <summary>
    /// Runs on every NextTurn call, so riots advance once per ruler turn, including turns that are
    /// skipped for defeated rulers.
    /// </summary>
    private void ProgressRiot()
    {
        for(int i=0;i<forts.Count;i++)
        {
            forts[i].ProgressRiot();
        forts[i].UpdateSprite();
        }            
    }
	
	private void OnScout(ScoutButton.ACTION act)
	{
		switch(act)
		{
            case ScoutButton.ACTION.SCOUT_ON:
                    if (state != STATE.SCOUT)
                    {			
                        ChangeState(STATE.SCOUT);
                        if (!isAnimatingScout)
                            StartCoroutine(ShowScout(true, true));
                    }                
                    break;
            case ScoutButton.ACTION.SCOUT_OFF:
                    if (state == STATE.SCOUT)
                    {
                        ChangeState(STATE.NORMAL);
                        if (!isAnimatingScout)
                            StartCoroutine(ShowScout(false, true));
                    }
                break;
		}
	}

	/// <summary>
	/// Targets non-empty forts the player doesn't own, with the same panel show and hide flow as
	/// ShowAssassin.
	/// </summary>
	private IEnumerator ShowScout(bool show, bool withIcon)
	{
        isAnimatingScout = true;
		if(show)
		{
            ShowSidesPanel(false);

			scoutPanel.gameObject.SetActive(true);	
			scoutPanel.widgetsAreStatic = false;
			scoutPanel.transform.localPosition = Vector3.zero;
		}
		
		for(int i=0;i<scoutTweeners.Length;i++)
		{
			if(show)
			{
				scoutTweeners[i].Reset();
				scoutTweeners[i].Tween();
			}
			else
				scoutTweeners[i].TweenBack();
		}

        List<Fortress> targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsEmpty).ToList();
        for(int i=0;i<targets.Count;i++)
        {
            targets[i].Highlight(show);
            if (!withIcon)
                continue;
            if (show)
                scoutController.ShowIcon(targets[i]);
            else
                scoutController.HideIcon(targets[i]);
        }

		if(show)
			LevelUnitLabelController.Show(targets);
		else
			LevelUnitLabelController.Hide();

		while(scoutTweeners[0].IsTweening)
			yield return null;

		if(!show)
		{
            for (int i = 0; i < targets.Count; i++)
				targets[i].Highlight(false);

			scoutPanel.transform.localPosition = new Vector3(0, 5000, 0);
			scoutPanel.widgetsAreStatic = true;
            scoutPanel.gameObject.SetActive(false);
            ShowSidesPanel(true);
		}

        isAnimatingScout = false;
	}
	
	/// <summary>
	/// Marks the fort scouted and spends EP, then saves before the camera move and animation. The
	/// state stays SCOUT, and the fort's units are shown at the end with false as the second
	/// argument, where INVADE passes true for the selected fort.
	/// </summary>
	private IEnumerator DoScout(Fortress f)
	{		
		enableInput = false;
		EnableGUIInput(false);
		f.IsScouted = true;
		GetCurrentRuler().ReduceEP(ZenvonixConstants.ACTION_SCOUT_COST);
		SaveWorld();

        yield return GoToFortress(f);
        yield return scoutController.PlayScoutAnimation(f);

        enableInput = true;
        EnableGUIInput(true);

        formationController.ShowUnits(f, false);
	}

    /// <summary>
    /// Ignored when no campaign is stored. The coroutine is kept so that StartTurn can wait on it.
    /// </summary>
    private void HandleWeatherChanged(int weather)
    {
        if (Data.HasCampaign())
		    weatherHighlightAnimation = StartCoroutine(HighlightWeatherRegion(weather));
    }	

    /// <summary>
    /// The weather value also serves as the region number: the camera centres on the forts whose
    /// Region equals it, and those forts are highlighted. After the notice, the camera returns to
    /// the acting ruler's capital and all highlights are cleared.
    /// </summary>
    private IEnumerator HighlightWeatherRegion(int weather)
    {		
        yield return GoToRegion(weather);
	for(int i=0;i<forts.Count;i++)
		if(forts[i].Region == weather)
			forts[i].Highlight(true);
	switch(weather)
	{
		case ZenvonixConstants.WEATHER_ACID:
			AzureSoundManager2D.PlaySFX("ACID rAIN");
			break;
		case ZenvonixConstants.WEATHER_METEOR:
			AzureSoundManager2D.PlaySFX("WeatherVolcano");
			break;
		case ZenvonixConstants.WEATHER_BLIZZARD:
			AzureSoundManager2D.PlaySFX("SNOwSTOrm");
			break;
		case ZenvonixConstants.WEATHER_MIST:
			AzureSoundManager2D.PlaySFX("mIASmA");
			break;
	}
	if(WeatherChangeAnimated != null)
		WeatherChangeAnimated(true);
        // Both name tables are indexed by the weather value to build the message, and the
        // notification uses the weather header and colour.
        yield return StartCoroutine(ShowNotificationWeather(ZenvonixConstants.WEATHER_PHENOMENON_NAME[weather] + " may occur in " + ZenvonixConstants.WEATHER_REGION_NAME[weather] + " region"));
	if(WeatherChangeAnimated != null)
		WeatherChangeAnimated(false);
        yield return GoToFortress(rulers[playerTurn].Capital);
        for (int i = 0; i < forts.Count; i++)			
            forts[i].Highlight(false);
    }

    private void HandleShown(bool showing)
    {
        waitingTutorial = showing;
    }

	/// <summary>
	/// Subscribes once to the finish event and opens a leprechaun notice. ShowNotification runs
	/// until its first yield before waiting is set, which is still before its slide-in ends and it
	/// starts polling waiting.
	/// </summary>
	private void HandleLeprechaunShowing(bool firstTime)
	{
		LeprechaunController.LeprechaunFinishAnimating += HandleLeprechaunFinishAnimating;
        StartCoroutine(ShowNotification(firstTime ? "Leprechaun has showed up" : "Leprechaun has moved", true, false));
		waiting = true;
	}

	/// <summary>
	/// Unsubscribes itself, so each leprechaun showing holds the notice and ChangeTurn only until
	/// its own animation ends.
	/// </summary>
	private void HandleLeprechaunFinishAnimating()
	{
		LeprechaunController.LeprechaunFinishAnimating -= HandleLeprechaunFinishAnimating;
		waiting = false;
	}
	
	private void HighlightNeighbors(bool yes)
	{
		if(enemyNeighbors == null)
			return;
		for(int i=0;i<enemyNeighbors.Count;i++)
			enemyNeighbors[i].Highlight(yes);
	}

    /// <summary>
    /// Checks EP first, then whether the selected fort is empty, so a fortress must already be
    /// selected. Entering INVADE highlights only those enemy neighbours that are also attackable.
    /// Leaving it re-selects the fort through HighlightFortress, which also centres the camera on
    /// it.
    /// </summary>
    private void OnInvasion(InvadeButton.ACTION action)
    {
        switch (action)
        {
            case InvadeButton.ACTION.INVADE_ON:
                bool enoughEP = GetCurrentRuler().IsApEnoughToInvade;
                if (!enoughEP)
                {
                    hintController.Show(HintPanelController.HINT.MARCH_NO_EP);
                    AzureSoundManager2D.PlaySFX("SFX_NextFail");
                }
                else if (selectedFortress.IsEmpty)
                {
                    hintController.Show(HintPanelController.HINT.MARCH_NO_UNIT);
                    AzureSoundManager2D.PlaySFX("SFX_NextFail");
                }
                else if (state != STATE.INVADE)
                {
                    ChangeState(STATE.INVADE);
                    AzureSoundManager2D.PlaySFX("sword-click");
                    List<Fortress> neighbors = selectedFortress.GetEnemyNeighbors();
                    enemyNeighbors = new List<Fortress>();
                    for (int i = 0; i < neighbors.Count; i++)
                    {
                        if (attackableForts.Contains(neighbors[i]))
                            enemyNeighbors.Add(neighbors[i]);
                    }
                    HighlightNeighbors(true);
                }
                break;
            case InvadeButton.ACTION.INVADE_OFF:
                if (state != STATE.NORMAL)
                {
                    ChangeState(STATE.NORMAL);
                    HighlightNeighbors(false);
                    if (selectedFortress != null)
                    {
                        HighlightFortress(selectedFortress);
                    }
                }
                break;
        }
    }

	private void HandleRulerDefeated(Ruler ruler)
	{
		lastDefeatedRuler = ruler;
	}

    /// <summary>
    /// Each upgrade is appended to the queue and saved. A single StartUpgradingFortress drains the
    /// queue, so upgrades that arrive during an animation play in turn after it.
    /// </summary>
    private void HandleFortressUpgraded(Fortress fort)
    {
        fortUpgradeQueue.Add(fort);
        if (!isUpgradingFortress)
            StartCoroutine(StartUpgradingFortress());
        SaveWorld();
    }

    /// <summary>
    /// When loading starts, this disables every UICamera component outright, not just touch, and
    /// turns off map input.
    /// </summary>
    private void DisableInputs(bool isLoading)
    {
        if (isLoading)
        {
            UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
            foreach (UICamera c in cameras)
                c.enabled = false;

            enableInput = false;
        }
    }

    /// <summary>
    /// The head fortress is highlighted and its upgrade animation starts; one frame later its
    /// notification starts. The head leaves the queue only after both finish, so upgrades added
    /// meanwhile are taken up by the same loop. The top GUI stays hidden for the whole run.
    /// </summary>
    private IEnumerator StartUpgradingFortress()
    {
        isUpgradingFortress = true;
        if (FortressUpgradeAnimated != null)
            FortressUpgradeAnimated(true);

        ThrowTopGUIChangedEvent(false);

        while (fortUpgradeQueue.Count > 0)
        {
            HighlightFortress(fortUpgradeQueue[0]);
            Coroutine upgrade = fortUpgradeQueue[0].AnimateUpgrade();
            AzureSoundManager2D.PlaySFX("SFX_Upgrade");
            yield return null;
            Coroutine notification = StartCoroutine(ShowNotification("Upgrading " + fortUpgradeQueue[0].CastleName));
            yield return upgrade;
            yield return notification;
            fortUpgradeQueue.RemoveAt(0);
        }

        isUpgradingFortress = false;
        if (FortressUpgradeAnimated != null)
            FortressUpgradeAnimated(false);

        ThrowTopGUIChangedEvent(true);
    }

    /// <summary>
    /// Writes "rulers^forts^attackables^turn": rulers joined by "&lt;/ru&gt;", forts by
    /// "&lt;/fo&gt;", and attackables as comma-separated indices into forts. For example, two
    /// rulers, three forts, attackable forts 2 and 0, and turn 1 give
    /// "R1&lt;/ru&gt;R2^F1&lt;/fo&gt;F2&lt;/fo&gt;F3^2,0^1".
    /// </summary>
    public override string ToString()
    {
        string rulerData = string.Empty;
        for (int i = 0; i < rulers.Count; i++)
            rulerData += rulers[i].ToString() + (i == rulers.Count - 1 ? string.Empty : "</ru>");

        string fortData = string.Empty;
        for (int i = 0; i < forts.Count; i++)
            fortData += forts[i].ToString() + (i == forts.Count - 1 ? string.Empty : "</fo>");

        string attackableData = string.Empty;
        for (int i = 0; i < attackableForts.Count; i++)
            attackableData += forts.IndexOf(attackableForts[i]).ToString() + (i == attackableForts.Count - 1 ? string.Empty : ",");

        return rulerData + "^" + fortData + "^" +
            attackableData + "^" + playerTurn;
    }

    /// <summary>
    /// Reads back the ToString format: it rebuilds rulers, fills the existing forts in place, adds
    /// the saved attackables, then gives each ruler the forts whose Owner equals its RulerID.
    /// </summary>
    private void Parse(string data, WorldController world)
    {
        string[] splitData = data.Split('^');

        string[] rulerData = splitData[0].Split(Tag.RulerSeparator, System.StringSplitOptions.None);
        rulers = new List<Ruler>(rulerData.Length);
        for (int i = 0; i < rulerData.Length; i++)
            rulers.Add(Ruler.Parse(rulerData[i]));

        string[] fortData = splitData[1].Split(Tag.FortressSeparator, System.StringSplitOptions.None);
        // Entry i is applied to forts[i], so this relies on the fortress list having the order it
        // had when saved.
        for (int i = 0; i < fortData.Length; i++)
            Fortress.Parse(fortData[i], forts[i]);

        string[] attackableData = splitData[2].Split(Tag.AttackableFortSeparator, System.StringSplitOptions.None);
        for (int i = 0; i < attackableData.Length; i++)
        {
            // An empty attackable list is split into a single empty string, which is skipped here.
            if (attackableData[i] != string.Empty)
                attackableForts.Add(forts[int.Parse(attackableData[i])]);
        }

        for (int i = 0; i < rulers.Count; i++)
        {
            // RulerIDs are 1-based (GenerateRulers sets index + 1), and Owner 0 is neutral, so
            // neutral forts go to no ruler.
            IEnumerable<Fortress> myForts = forts.Where(fort => fort.Owner == rulers[i].RulerID);
            rulers[i].SetFortresses(myForts.ToArray());
            rulers[i].AdjustPopulation();
        }

        playerTurn = int.Parse(splitData[3]);

        AssignTopBarRuler(rulers[0]);
    }

    /// <summary>
    /// Stores the campaign, scene 0, the clock and the leprechaun, then commits with Data.Save. The
    /// leprechaun controller is looked up on the first save and cached.
    /// </summary>
    public void SaveWorld()
    {
        Data.SaveCampaign(this, false);
        Data.SaveScene(0, false);
        clockController.Save();
        if(leprechaunController == null)
            leprechaunController = FindObjectOfType<LeprechaunController>();
		leprechaunController.Save(false);
        Data.Save();
    }

    /// <summary>
    /// The top GUI event fires only during the player's turn; on AI turns, calls to hide or show it
    /// do nothing.
    /// </summary>
    private void ThrowTopGUIChangedEvent(bool show)
    {
        if (IsPlayerTurn && TopGUIChanged != null)
            TopGUIChanged(show);
    }

    /// <summary>
    /// Rebuilds a saved campaign. If a battle result is stored, it is applied as a quest or a
    /// campaign battle before the turn resumes. Otherwise the turn UI is shown at once. Either way,
    /// an AI ruler's turn restarts Act from the beginning.
    /// </summary>
    private IEnumerator LoadWorld()
    {
        enableInput = false;
        Parse(Data.LoadCampaign(), this);
        clockController.Load();

		// Hero equipment is reread from storage, because it can be changed outside the campaign
		// save.
		HeroPair hero1 = rulers[0].Hero1;
		hero1.equipID = Data.LoadHeroEquipment(hero1.heroID);
		rulers[0].Hero1 = hero1;
		HeroPair hero2 = rulers[0].Hero2;
		hero2.equipID = Data.LoadHeroEquipment(hero2.heroID);
		rulers[0].Hero2 = hero2;
        UpdateConnectedCastles();

        if (LoadingFinished != null)
            LoadingFinished();

        for (int i = 0; i < forts.Count; i++)
        {
            forts[i].UpdateSprite();
            forts[i].UpdateParticle(clockController.CurrentWeather);
        }

        BattleResult result = Data.LoadBattleResult();
        if (result != null)
        {
            // Waits for loading to finish, so the result notifications play on a visible map.
            while (LoadingController.IsLoading)
                yield return null;

            if (Communicator.IsQuesting)
            {
                // The quest return path pays only the attacker reward and ignores the defender
                // reward. The rewards and the result are deleted either way.
                GoToFortress(rulers[playerTurn].Capital);
                // Inventory carried back in the result replaces the player's item set.
                if (result.inventory != null)
                    rulers[0].Items = result.inventory;

                if (result.isAttackerWin)
                {
                    rulers[playerTurn].CompleteQuest(Communicator.QuestID);
                    BattleReward attackerReward = Data.LoadBattleRewardAttacker();
                    if (attackerReward != null)
                    {
                        rulers[playerTurn].AddResources(attackerReward.ResourceReward);
                        for (int i = 0; i < attackerReward.Items.Count; i++)
                            rulers[playerTurn].AddItem(attackerReward.Items[i]);
                    }
                    yield return StartCoroutine(ShowNotification("Quest completed"));
                }
                else
                {
                    yield return StartCoroutine(ShowNotification("Quest failed"));
                }
                Data.DeleteBattleRewards();
                Data.DeleteBattleResult();
            }
            else if (Communicator.IsCampaign)
            {
                yield return StartCoroutine(ApplyBattleResult(result));
            }

            if (!isEnded && TurnChanged != null)
            {
                if (TurnChanged != null)
                    TurnChanged(playerTurn == 0);
                ThrowTopGUIChangedEvent(true);
            }
        }
        else
        {
            if (TurnChanged != null)
                TurnChanged(playerTurn == 0);

            ThrowTopGUIChangedEvent(true);
            shouldShowSides = true;
            ShowSidesPanel(true);
            GoToCurrentRulerCapital();
        }
        ZenvonixAI.CalculateFortressDistances(forts, rulers);
        // Distances are recomputed because Parse rebuilt the rulers and their forts.
        if (playerTurn > 0)
        {
            while (LoadingController.IsLoading)
                yield return null;
            ShowSidesPanel(false);
            StartCoroutine(Act());
        }
        else
        {
            enableInput = true;
            shouldShowSides = true;
            ShowSidesPanel(true);
            if (AttackablesChanged != null)
                AttackablesChanged(attackableForts);
        }
    }

    /// <summary>
    /// Saves enableInput and restores it at the end. The header colour index is 3 for the
    /// leprechaun, 0 for weather, and otherwise playerTurn + 1. The panel slides from anchor 1 to 2
    /// while fading in, waits for waiting (leprechaun) or for 2 seconds, then slides to anchor 3
    /// while fading to half alpha before it is hidden.
    /// </summary>
    private IEnumerator ShowNotification(string text, bool lepre, bool weather)
    {
        bool lastInput = enableInput;
        enableInput = false;
        isShowingNotif = true;
        if (NotifShown != null)
            NotifShown(true);

        ThrowTopGUIChangedEvent(false);

        StartCoroutine(ReadInputNotif());

        int playerIndex = lepre ? 3 : playerTurn + 1;
        if (weather)
            playerIndex = 0;
        string colorTag = ZenvonixConstants.TEXT_TINT_COLOR[playerIndex];
        string header = lepre ? "LEPrECHAUN" : weather ? "wEATHEr CHANGE" : ZenvonixConstants.PLAYER_NAME[playerIndex].Capitalize();

        brigade.text = colorTag + header;
        notifDesc.text = text;
        notifFlag.color = ZenvonixConstants.FLAG_TINT_COLOR[playerIndex];
        notifLepre.gameObject.SetActive(lepre);
        notifPanel.gameObject.SetActive(true);

        if (playerTurn == 0 || lepre)
            notifSpeed = 1;

        notifT = 0;
        notifTweener.startPosition = notifAnchor1;
        notifTweener.targetPosition = notifAnchor2;
        notifTweener.Reset();
        float dur = notifTweener.Duration;

        while (notifT < dur)
        {
            // Every phase advances by deltaTime times notifSpeed. After a click sets 2.5, the
            // 2-second hold lasts 0.8 seconds.
            notifT += Time.deltaTime * notifSpeed;
            if (notifT > dur)
                notifT = dur;

            notifTweener.Interpolate(notifT);
            notifPanel.alpha = notifT / dur;
            Color col = notifFlag.color;
            col.a = notifPanel.alpha;
            notifFlag.color = col;
            yield return null;
        }

        if (lepre)
        {
            while (waiting)
                yield return null;
        }
        else
        {
            notifT = 0;
            dur = 2;
            while (notifT < dur)
            {
                notifT += Time.deltaTime * notifSpeed;
                if (notifT > dur)
                    notifT = dur;
                yield return null;
            }
        }

        notifT = 0;
        dur = notifTweener.Duration;

        notifTweener.startPosition = notifAnchor2;
        notifTweener.targetPosition = notifAnchor3;
        notifTweener.Reset();

        while (notifT < dur)
        {
            notifT += Time.deltaTime * notifSpeed;
            if (notifT > dur)
                notifT = dur;

            notifTweener.Interpolate(notifT);
            // Alpha goes from 1 down to 0.5 during the slide-out; the panel is then deactivated
            // rather than faded to zero.
            notifPanel.alpha = 1f - notifT / dur * 0.5f;
            Color col = notifFlag.color;
            col.a = notifPanel.alpha;
            notifFlag.color = col;
            yield return null;
        }

        notifPanel.gameObject.SetActive(false);
        isShowingNotif = false;
        if (NotifShown != null)
            NotifShown(false);

        enableInput = lastInput;
    }

    private IEnumerator ShowNotification(string text)
    {
        return ShowNotification(text, false, false);
    }

    private IEnumerator ShowNotificationWeather(string text)
    {
        return ShowNotification(text, false, true);
    }

    /// <summary>
    /// Runs once per notification and stops when isShowingNotif clears. Any left click during that
    /// time speeds up the remaining phases.
    /// </summary>
    private IEnumerator ReadInputNotif()
    {
        while (isShowingNotif)
        {
            if (Input.GetMouseButtonDown(0))
                notifSpeed = 2.5f;
            yield return null;
        }
    }

    public void ProcessPlayerAttackRequest(AttackRequest req)
    {
        StartCoroutine(ProcessAttackRequest(req));
    }

    /// <summary>
    /// Each unit is rebuilt through Character(id, ruler) for the given ruler. Null slots are kept
    /// as gaps so that slot positions don't shift.
    /// </summary>
    private void NormalizeUnitsLevel(List<Character> units, Ruler ruler)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] == null)
                continue;

            units[i] = new Character(units[i].ID, ruler);
        }
    }

    /// <summary>
    /// The defenders are rebuilt only when the target has an owner. For a neutral fort Owner - 1 is
    /// -1, so its random bandits keep their levels.
    /// </summary>
    private void NormalizeAttackRequest(AttackRequest req)
    {
        NormalizeUnitsLevel(req.attackingUnits, req.attackingRuler);
        int owner = req.target.Owner - 1;
        if (owner > -1)
            NormalizeUnitsLevel(req.target.Units, rulers[owner]);
    }

    /// <summary>
    /// There are three paths. An empty target is won on the spot. A battle involving the player
    /// goes to the battle scene. A battle between two AI rulers is simulated and applied at once.
    /// </summary>
    private IEnumerator ProcessAttackRequest(AttackRequest req)
    {
        ThrowTopGUIChangedEvent(false);
        if (req.target.IsEmpty)
        {
            yield return StartCoroutine(BeginInstantWin(req));

            if (!CheckVictory())
                ThrowTopGUIChangedEvent(true);
        }
        else if (req.isPlayerInvolved)
        {
            NormalizeAttackRequest(req);
            yield return StartCoroutine(Attack(req));
        }
        else
        {
            NormalizeAttackRequest(req);

            BattleResult result = ZenvonixAI.SimulateAIBattle(req, GetFortressIndex(req.target));

            rulers[playerTurn].ReduceEP(ZenvonixConstants.ACTION_ATTACK_COST);
            Fortress attackerFort = req.attackerFort;
            Fortress attackedFort = req.target;

            // With no attacking fort given, one is picked at random among the target's neighbours
            // owned by the attacking ruler, so at least one such neighbour must exist.
            if (attackerFort == null)
            {
                var enemyNeighbors = attackedFort.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
                attackerFort = enemyNeighbors.ElementAt(AzureRNG.PickRandomIndex(enemyNeighbors.Count()));
            }

            // Colour and name tables are indexed by Owner, with 0 for neutral and 1 and up for
            // rulers, matching the playerTurn + 1 used for notification headers.
            string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]'s ";

            if (EnteringBattle != null)
                EnteringBattle(true);

            yield return GoToFortress(attackerFort);

            Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + attackedFort.CastleName));
            Coroutine march = marchController.MarchUnit(attackerFort.Owner, attackerFort, attackedFort);
            yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
            Coroutine move = GoToFortress(attackedFort);

            yield return march;
            yield return move;
            attackedFort.BlinkWhite();
            yield return notif;
            yield return StartCoroutine(ApplyBattleResult(result));
        }
    }

    /// <summary>
    /// Fills Communicator for the battle scene, stores a provisional result and the rewards for
    /// both outcomes, empties the target fort and saves, then plays the march and loads
    /// BattleSimulator. The ally side is always the player's: when the defender is ruler 1, heroes
    /// and items come from the defender, otherwise from the attacker.
    /// </summary>
    private IEnumerator Attack(AttackRequest req)
    {
        if (rulers[playerTurn].EP >= ZenvonixConstants.ACTION_ATTACK_COST)
        {
            ChangeState(STATE.ATTACK);
            rulers[playerTurn].ReduceEP(ZenvonixConstants.ACTION_ATTACK_COST);
            Communicator.Allies = req.isPlayerAttacking ? req.attackingUnits : new List<Character>(req.target.Units);
            Communicator.Enemies = req.isPlayerAttacking ? new List<Character>(req.target.Units) : req.attackingUnits;
            Communicator.AICanUseItem = req.target.Owner != 0;
            Communicator.AICanOrganize = req.target.Owner != 0;
            Communicator.FortressIndex = GetFortressIndex(req.target);
            Fortress aFort = req.attackerFort;
            if (aFort == null)
            {
                var enemyNeighbors = req.target.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
                aFort = enemyNeighbors.ElementAt(AzureRNG.PickRandomIndex(enemyNeighbors.Count()));
            }
            Communicator.FortressIndexAttacker = GetFortressIndex(aFort);
            Communicator.FortressLevel = req.target.IsRioted ? 0 : req.target.Level;
            Communicator.FortressType = req.target.type;
            Communicator.Isolated = !req.target.IsConnected();
            Communicator.IsAttacking = req.isPlayerAttacking;
            Communicator.CurrentRegion = req.target.Region;
            Communicator.CurrentWeather = CurrentWeather;

            Communicator.Mode = Communicator.GameMode.Campaign;

            Ruler defendingRuler = GetRuler(req.target.Owner - 1);

            if (defendingRuler != null && defendingRuler.RulerID == 1)
            {
                Communicator.SetAllyHeroPair(defendingRuler.Hero1, defendingRuler.Hero2);
                Communicator.SetEnemyHeroPair(req.attackingRuler.Hero1, req.attackingRuler.Hero2);
                Communicator.Items = new Dictionary<int, int>(defendingRuler.Items);
            }
            else
            {
                Communicator.SetAllyHeroPair(req.attackingRuler.Hero1, req.attackingRuler.Hero2);
                if (defendingRuler != null)
                    Communicator.SetEnemyHeroPair(defendingRuler.Hero1, defendingRuler.Hero2);
                else
                    Communicator.SetEnemyHeroPair(new HeroPair(), new HeroPair());
                Communicator.Items = new Dictionary<int, int>(req.attackingRuler.Items);
            }            

            Communicator.SaveData();

            // If this stored result is read back unchanged, the player's side has lost. A player
            // attack gives attackerWin false, and a player defence gives attackerWin true.
            bool attackerWin = Communicator.IsAttacking ? false : true;
            BattleResult result = new BattleResult(attackerWin, req.attackingUnits, req.target.Units, new List<Character>(), new List<Character>(), Communicator.FortressIndex, Communicator.FortressIndexAttacker, attackerWin, !attackerWin, Communicator.Items);
            Data.SaveBattleResult(result);

            Character[] attacker = req.attackingUnits.ToArray();
            Character[] defender = req.target.Units.ToArray();
            BattleReward attackerReward = BattleRewardCalculator.CalculateRewards(attacker, defender, attackerWin, true);
            // Rewards for both sides are computed before leaving the scene, and ApplyBattleResult
            // reads them back.
            BattleReward defenderReward = BattleRewardCalculator.CalculateRewards(defender, attacker, !attackerWin, true);
            Data.SaveBattleRewards(attackerReward, defenderReward);

            Fortress attackerFort = forts[Communicator.FortressIndexAttacker];
            Fortress attackedFort = forts[Communicator.FortressIndex];

            string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]'s ";                      

            // The defenders live on in the saved result from here on, and ApplyBattleResult puts
            // the survivors back into the fort slots.
            attackedFort.ClearUnits(false);
            SaveWorld();

            if (EnteringBattle != null)
                EnteringBattle(true);

            yield return GoToFortress(attackerFort);

            Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + attackedFort.CastleName));
            Coroutine march = marchController.MarchUnit(attackerFort.Owner, attackerFort, attackedFort);
            yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
            Coroutine move = GoToFortress(attackedFort);

            yield return march;
            yield return move;
            attackedFort.BlinkWhite();
            yield return notif;
            // The world scene is left here. LoadWorld applies the stored result when this
            // controller next starts with a saved campaign.
            LoadingController.LoadLevel("BattleSimulator");
        }
        else
        {
            yield return StartCoroutine(ShowNotification("Not enough EP"));
            ChangeState(STATE.NORMAL);
        }
    }

    /// <summary>
    /// Reads selectedFortress directly, so a fortress must be selected.
    /// </summary>
    public bool CanInstantWin()
    {
        return selectedFortress.IsEmpty;
    }

    /// <summary>
    /// Plays the march to an empty fort, then spends the attack EP, claims the fort, and moves the
    /// attacking units into slots in list order before saving.
    /// </summary>
    private IEnumerator BeginInstantWin(AttackRequest req)
    {
        ChangeState(STATE.ATTACK);

        Fortress attackedFort = req.target;
        Fortress attackerFort = req.attackerFort;

        if (attackerFort == null)
        {
            var enemyNeighbors = attackedFort.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
            attackerFort = enemyNeighbors.ElementAt(AzureRNG.PickRandomIndex(enemyNeighbors.Count()));
        }

        if (EnteringBattle != null)
            EnteringBattle(true);

        yield return GoToFortress(attackerFort);

        string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]";

        Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + "'s " + attackedFort.CastleName));
        Coroutine march = marchController.MarchUnit(req.attackingRuler.RulerID, attackerFort, attackedFort);
        yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
        Coroutine move = GoToFortress(attackedFort);

        yield return march;
        yield return move;
        Coroutine blink = attackedFort.BlinkWhite();
        yield return notif;
        yield return blink;

        rulers[playerTurn].ReduceEP(ZenvonixConstants.ACTION_ATTACK_COST);
        ClaimFortress(attackedFort);

        for (int i = 0; i < req.attackingUnits.Count; i++)
            attackedFort.AssignUnit(req.attackingUnits[i], i);
        rulers[0].OnPopulationChanged();

        // A claim that ended the game has deleted the campaign already.
        if (!isEnded)
            SaveWorld();

        shouldShowSides = false;
        SelectedFortress = null;

        yield return StartCoroutine(ShowNotification("Invasion Success"));
        if (lastDefeatedRuler != null)
        {
            lastDefeatedRuler = null;
            yield return StartCoroutine(ShowNotification("Has defeated " + textToShow));
        }

		// Victory here means every ruler after index 0 is defeated; ClaimFortress has already
		// started the victory screen in that case.
		bool ended = CheckVictory();

        if (!ended)
        {
            if (EnteringBattle != null)
                EnteringBattle(false);

            shouldShowSides = true;
        }

        ChangeState(STATE.NORMAL);
        SelectedFortress = null;
    }

    /// <summary>
    /// Claims the fort on a win, and stops after the notice if that claim won the game. Otherwise
    /// it pays the stored rewards, returns survivors and killed heroes to their places, deletes the
    /// result, and saves unless the game has ended.
    /// </summary>
    private IEnumerator ApplyBattleResult(BattleResult result)
    {
        Fortress attackedFort = forts[result.fortressIndex];
        // An attacker fort index of -1 means no attacking fort was recorded.
        Fortress attackingFort = result.fortressIndexAttacker > -1 ? forts[result.fortressIndexAttacker] : null;
        // The attacker is taken as the ruler whose turn it is. The saved playerTurn keeps this
        // correct when the result is applied after a scene reload.
        Ruler attacker = rulers[playerTurn];
        // The defender and the text below are read before ClaimFortress changes Owner, so both
        // refer to the former owner.
        Ruler defender = attackedFort.Owner > 0 ? rulers[attackedFort.Owner - 1] : null;

        string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]";

        HighlightFortress(attackedFort);

        if (result.isAttackerWin)
        {
            ClaimFortress(attackedFort);
            bool victory = CheckVictory();
            SelectedFortress = null;
            if (victory)
            {
                ShowSidesPanel(false);
            }
            yield return StartCoroutine(ShowNotification("Invasion Success"));
            if (victory)
                yield break;
        }
        else
        {
            SelectedFortress = null;
            yield return StartCoroutine(ShowNotification("Invasion failed"));
        }

        if (result.inventory != null)
            rulers[0].Items = result.inventory;

        BattleReward attackerReward = Data.LoadBattleRewardAttacker();
        if (attackerReward != null)
        {
            attacker.AddResources(attackerReward.ResourceReward);
            attacker.Crown += attackerReward.Crown;
            for (int i = 0; i < attackerReward.Items.Count; i++)
                attacker.AddItem(attackerReward.Items[i]);
        }

        if (defender != null)
        {
            BattleReward defenderReward = Data.LoadBattleRewardDefender();
            if (defenderReward != null)
            {
                defender.AddResources(defenderReward.ResourceReward);
                defender.Crown += defenderReward.Crown;
                for (int i = 0; i < defenderReward.Items.Count; i++)
                    defender.AddItem(defenderReward.Items[i]);
            }
        }
        Data.DeleteBattleRewards();

        // On a win, survivors fill the captured fort's slots in order. On a loss, non-null
        // survivors return to the attacking fort if they retreated, and otherwise to the
        // attacker's unit pool.
        if (result.survivorAttacker != null)
        {
            for (int i = 0; i < result.survivorAttacker.Count; i++)
            {
                if (result.isAttackerWin)
                    attackedFort.AssignUnit(result.survivorAttacker[i], i);
                else if (result.survivorAttacker[i] != null)
                {
                    if (result.isAttackerRetreated)
                        attackingFort.AssignUnit(result.survivorAttacker[i], i);
                    else
                        attacker.AddUnit(result.survivorAttacker[i], true);
                }
            }
            if (result.isAttackerWin)
                attackedFort.OrganizeUnits();
        }

        // On a win, the defender's surviving units return to its pool when it has a ruler. On a
        // loss, they stay in the fort's slots.
        if (result.survivorDefender != null)
        {
            for (int i = 0; i < result.survivorDefender.Count; i++)
            {
                if (result.isAttackerWin)
                {
                    if (result.survivorDefender[i] != null && defender != null)
                        defender.AddUnit(result.survivorDefender[i], true);
                }
                else
                    attackedFort.AssignUnit(result.survivorDefender[i], i);
            }
        }

        if (attackingFort != null)
            attackingFort.OrganizeUnits();

        if (attackedFort != null)
            attackedFort.OrganizeUnits();

        // Each killed attacker hero loses a life and gains a death. It returns to the attacker's
        // pool while it still has lives left.
        if (result.killedAttackerHero != null)
        {
            for (int i = 0; i < result.killedAttackerHero.Count; i++)
            {
                if (attacker.Hero1ID == result.killedAttackerHero[i].ID)
                {
                    HeroPair hero1 = attacker.Hero1;
                    hero1.deathCount++;
                    hero1.life--;
                    attacker.Hero1 = hero1;
					if (hero1.life > 0)
					{
						attacker.AddUnit(result.killedAttackerHero[i], true);
					}
                }
                else if (attacker.Hero2ID == result.killedAttackerHero[i].ID)
                {
                    HeroPair hero2 = attacker.Hero2;
                    hero2.deathCount++;
                    hero2.life--;
                    attacker.Hero2 = hero2;
					if (hero2.life > 0)
					{
						attacker.AddUnit(result.killedAttackerHero[i], true);
					}
                }
            }
        }

        if (result.killedDefenderHero != null && attackedFort.Owner != 0)
        {
            for (int i = 0; i < result.killedDefenderHero.Count; i++)
            {
                if (defender.Hero1ID == result.killedDefenderHero[i].ID)
                {
                    HeroPair hero1 = defender.Hero1;
					hero1.life--;
					// For defenders, the death count rises only when life reaches 0 or less. For
					// example, life 2 becomes 1 with the death count unchanged, and the hero goes
					// back to the pool.
					if(hero1.life <= 0)
						hero1.deathCount++;
                    defender.Hero1 = hero1;
					if (hero1.life > 0)
					{
						defender.AddUnit(result.killedDefenderHero[i], true);
					}
                }
                else if (defender.Hero2ID == result.killedDefenderHero[i].ID)
                {
                    HeroPair hero2 = defender.Hero2;
					hero2.life--;
					if(hero2.life <= 0)
						hero2.deathCount++;
                    defender.Hero2 = hero2;
					if (hero2.life > 0)
					{
						defender.AddUnit(result.killedDefenderHero[i], true);
					}
                }
            }
        }

        // The units placed back change the player's population.
        rulers[0].OnPopulationChanged();
        // Deleted after it is applied, so LoadWorld does not find the same result again.
        Data.DeleteBattleResult();

        if (!isEnded)
            SaveWorld();

        if (lastDefeatedRuler != null)
        {
            lastDefeatedRuler = null;
            yield return StartCoroutine(ShowNotification("Has defeated " + textToShow));
        }

        if (IsPlayerTurn)
        {
            shouldShowSides = true;
            ShowSidesPanel(true);
        }
    }

    /// <summary>
    /// Stores the losing reward and deletes the campaign before waiting for notifications. It then
    /// marks the game ended, runs the optional defeat popups, and shows the game-over screen.
    /// </summary>
    private IEnumerator ShowGameOver()
    {
        shouldShowSides = false;
        ZenvonixConstants.STAGES stage = (ZenvonixConstants.STAGES)Data.GetLastStage();
        CampaignReward table = ZenvonixConstants.CAMPAIGN_REWARD_LOSE[stage];
        CampaignReward reward = new CampaignReward(table.Jewel, table.GP) { Boxes = table.Boxes };

        // The losing reward scales with accumulated crown up to 50. For example, 20 crown gives
        // percent 0.4, so a table of 100 jewels and 400 GP pays (int)(0.4*100*0.5) = 20 jewels and
        // (int)(0.4*400*0.75) = 120 GP. Boxes are copied unscaled.
        float percent = rulers[0].AccumulatedCrown / 50f;
        if (percent > 1)
            percent = 1;

        reward.Jewel = (int)(percent * reward.Jewel*0.5f);
        reward.GP = (int)(percent * reward.GP*0.75f);

        Data.SaveCampaignReward(reward);
        Data.DeleteCampaignData();

        while (isShowingNotif)
            yield return null;

		isEnded = true;
		clockController.HandleEndShown();
        ShowSidesPanel(false);

        if (popupController.DefeatedAvailable((int)stage))
        {
            yield return new WaitForSeconds(3);
            while (isShowingNotif)
                yield return null;
        }

        Coroutine dialog = popupController.CheckDefeatedPopup((int)stage);
        if (dialog != null)
        {
            yield return new WaitForSeconds(3);
            while (isShowingNotif)
                yield return null;

            yield return dialog;
        }

        WorldGameOverController gameOver = FindObjectOfType<WorldGameOverController>();
        gameOver.Show(this);
    }

    /// <summary>
    /// Stores the stage's full winning reward, deletes the campaign, counts the victory, then waits
    /// for notifications before showing the victory screen.
    /// </summary>
    private IEnumerator ShowVictory()
    {
        shouldShowSides = false;
        ZenvonixConstants.STAGES stage = (ZenvonixConstants.STAGES)Data.GetLastStage();
        CampaignReward reward = ZenvonixConstants.CAMPAIGN_REWARD_WIN[stage];
        Data.SaveCampaignReward(reward);
        Data.DeleteCampaignData();
        Data.IncreaseVictory(stage);

        while (isShowingNotif)
            yield return null;

        isEnded = true;
        ShowSidesPanel(false);

        WorldVictoryController victory = FindObjectOfType<WorldVictoryController>();
        victory.Show(stage);
    }

	private bool CheckVictory()
	{
		for (int i = 1; i < rulers.Count; i++)
		{
			if (!rulers[i].IsDefeated)
				return false;
		}
		return true;
	}

    /// <summary>
    /// Pays the capital reward to the acting ruler and moves ownership. For the player it updates
    /// the attackable list, then reconnects castles for all rulers still in play, ends any riot,
    /// and saves. Game over is checked first, then victory, and ShowGameOver or ShowVictory deletes
    /// the campaign before its first yield.
    /// </summary>
    private void ClaimFortress(Fortress fort)
    {
        if (fort.IsCapital)
        {
            GetCurrentRuler().AddResources(ZenvonixConstants.CAPITAL_CLAIM_REWARD);
            if (CapitalClaimed != null)
                CapitalClaimed(fort, IsPlayerTurn);
        }

        if (fort.Owner > 0)
            rulers[fort.Owner - 1].RemoveFortress(fort);
        rulers[playerTurn].AddFortress(fort);
        if (playerTurn == 0)
        {
            attackableForts.Remove(fort);
            if (AttackablesChanged != null)
                AttackablesChanged(attackableForts);
            rulers[0].OnPopulationChanged();
        }

        for (int i = 0; i < rulers.Count; i++)
        {
            if (!rulers[i].IsDefeated)
                rulers[i].UpdateConnectedCastles();
        }

        fort.StopRiot();
        fort.UpdateSprite();

        GoToFortress(fort);
        SaveWorld();

        if (FortressClaimed != null)
            FortressClaimed();

        if (rulers[0].IsDefeated)
            StartCoroutine(ShowGameOver());
		else if (CheckVictory())
			StartCoroutine(ShowVictory());
    }

    /// <summary>
    /// Resources are checked before population. When resources are short, only the gold or stone
    /// indicators that fall below the cost blink.
    /// </summary>
    public bool BuyUnit(int unitID)
    {
        if (!rulers[playerTurn].CanBuyUnit(unitID))
        {
            Resource cost = ZenvonixConstants.UNIT_COST[unitID];
            Resource playerTotal = rulers[playerTurn].TotalResources;
            if (playerTotal.gold < cost.gold)
                topBar.BlinkGold();
            if (playerTotal.stone < cost.stone)
                topBar.BlinkStone();
            AzureSoundManager2D.PlaySFX("SFX_NextFail");
            return false;
        }

        if (rulers[playerTurn].IsPopulationMaxed)
        {
            topBar.BlinkPopulation();
            AzureSoundManager2D.PlaySFX("SFX_NextFail");
            return false;
        }

        rulers[playerTurn].AddNewUnit(unitID);
        rulers[playerTurn].SpendResources(ZenvonixConstants.UNIT_COST[unitID]);
        SaveWorld();
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        AzureSoundManager2D.PlaySFX("SFX_Extension");
        return true;
    }

    /// <summary>
    /// On success, the unlock's crown cost is subtracted; on failure, the crown indicator blinks.
    /// </summary>
    public bool UnlockUnit(int unitID)
    {
        if (rulers[playerTurn].CanUnlockUnit(unitID))
        {
            rulers[playerTurn].UnlockUnit(unitID);
            rulers[playerTurn].Crown -= ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT[unitID];
            SaveWorld();
            return true;
        }
        topBar.BlinkCrown();
        return false;
    }

    /// <summary>
    /// Population is checked before Revive is tried. When Revive fails, the gold indicator blinks.
    /// </summary>
    public bool Revive(int heroID)
    {
        if (rulers[playerTurn].IsPopulationMaxed)
        {
            topBar.BlinkPopulation();
            AzureSoundManager2D.PlaySFX("SFX_NextFail");
            return false;
        }

        if (rulers[playerTurn].Revive(heroID, true))
        {
            SaveWorld();
            AzureSoundManager2D.PlaySFX("SFX_Revive");
            return true;
        }
        topBar.BlinkGold();
        AzureSoundManager2D.PlaySFX("SFX_NextFail");
        return false;
    }

    public void Expel(int unitID)
    {
        rulers[playerTurn].Expel(unitID);
        SaveWorld();
    }

    /// <summary>
    /// The cost is indexed by the level before the upgrade, so a unit at level 2 pays
    /// UNIT_UPGRADE_COST[id][2]. There is no affordability check in this method.
    /// </summary>
    public void BuyUpgrade(int unitID)
    {
        int currentLevel = rulers[playerTurn].GetCurrentUnitLevel(unitID);
        rulers[playerTurn].SpendResources(ZenvonixConstants.UNIT_UPGRADE_COST[unitID][currentLevel]);
        rulers[playerTurn].UpgradeUnit(unitID);
        SaveWorld();
    }

    /// <summary>
    /// The skill cost table is indexed by skill ID and then by the current skill level, the same
    /// way as unit upgrades.
    /// </summary>
    public void BuyUpgradeSkill1(int unitID)
    {
        int skillID = ZenvonixData.UnitDictionary[unitID].Skill1;
        int currentLevel = rulers[playerTurn].GetCurrentSkill1Level(unitID);
        rulers[playerTurn].SpendResources(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][currentLevel]);
        rulers[playerTurn].UpgradeSkill1(unitID);
        SaveWorld();
    }

    public void BuyUpgradeSkill2(int unitID)
    {
        int skillID = ZenvonixData.UnitDictionary[unitID].Skill2;
        int currentLevel = rulers[playerTurn].GetCurrentSkill2Level(unitID);
        rulers[playerTurn].SpendResources(ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skillID][currentLevel]);
        rulers[playerTurn].UpgradeSkill2(unitID);
        SaveWorld();
    }

    public void BuyItem(int itemID)
    {        
        rulers[playerTurn].SpendResources(new Resource(ZenvonixData.ItemDictionary[itemID].Price, 0));
        rulers[playerTurn].AddItem(itemID);
        SaveWorld();
    }

    public Fortress GetPlayerCapital(int playerIndex)
    {
        return rulers[playerIndex].Capital;
    }

    public List<Fortress> GetFortresses()
    {
        return forts;
    }

    public List<Ruler> GetRulers()
    {
        return rulers;
    }

    /// <summary>
    /// A negative index gives null, so Owner - 1 for a neutral fort can be passed directly.
    /// </summary>
    public Ruler GetRuler(int index)
    {
        if (index < 0)
            return null;
        return rulers[index];
    }

    public Ruler GetCurrentRuler()
    {
        return rulers[playerTurn];
    }

    /// <summary>
    /// Matches by RulerID rather than list position, and returns null for a neutral selection.
    /// </summary>
    public Ruler GetRulerOfSelectedFortress()
    {
        int owner = selectedFortress.Owner;
        for (int i = 0; i < rulers.Count; i++)
        {
            if (rulers[i].RulerID == owner)
                return rulers[i];
        }
        return null;
    }

    public int CurrentWeather
    {
        get { return clockController.CurrentWeather; }
    }

    public int GetFortressIndex(Fortress fort)
    {
        return forts.IndexOf(fort);
    }

    public int GetSelectedFortressIndex()
    {
        return forts.IndexOf(selectedFortress);
    }

    public bool CanAttackFortress(Fortress fort)
    {
        return attackableForts.Contains(fort);
    }

    private void UpdateConnectedCastles()
    {
        for (int i = 0; i < rulers.Count; i++)
        {
            if(!rulers[i].IsDefeated)
                rulers[i].UpdateConnectedCastles();
        }
    }

    /// <summary>
    /// Hides the sides panel and clears the selection, then shows either a turn banner or a "Start
    /// turn" notice. On the player's turn it updates the clock and weather. It then refreshes EP,
    /// raises the turn events, animates and adds income, saves, and either gives the player input
    /// or starts Act.
    /// </summary>
    private IEnumerator StartTurn()
    {
        shouldShowSides = false;
        ShowSidesPanel(false);

        enableInput = false;
        SelectedFortress = null;
        bool isPlayerTurn = playerTurn == 0;
        if (isPlayerTurn)
            notifSpeed = 1;
        UpdateConnectedCastles();
        GoToCurrentRulerCapital();
        bool isTransition = false;
        // The banner shows on the player's turn and on the first AI turn after it. For example,
        // with rulers 0-3 and current 3: if ruler 2 is defeated and ruler 1 is not, the search
        // stops at 1, so a plain notice shows. If rulers 1 and 2 are both defeated, the search
        // reaches 0 and the banner shows.
        if (playerTurn == 0)
            isTransition = true;
        else
        {
            int current = playerTurn;
            if (current - 1 == 0)
                isTransition = true;
            else
            {
                bool isAllBefore1Defeated = false;
                int i = 1;
                while (rulers[current - i].IsDefeated)
                {
                    if (current - i == 0)
                    {
                        isAllBefore1Defeated = true;
                        break;
                    }
                    i++;
                }
                if (!isAllBefore1Defeated)
                    isTransition = (current - i) == 0;
            }
        }
        if (isTransition)
        {
            if (NotifShown != null)
                NotifShown(true);
            yield return turnController.Show(isPlayerTurn ? "PLAYEr TUrN" : "ENEmY TUrN"); // wait for turn transition
            if (NotifShown != null)
                NotifShown(false);
        }
        else
            yield return StartCoroutine(ShowNotification("Start turn"));

        // The clock update can raise WeatherChanged, and the highlight that handler starts is
        // waited on here before the turn goes on.
        if (isPlayerTurn && Data.HasCampaign())
        {
            yield return clockController.ShowAndUpdate();
            yield return weatherHighlightAnimation;
        }

        // EP is refreshed before attackables and income, so the turn starts with full EP.
        rulers[playerTurn].RefreshEP();

        if (TurnChanged != null)
            TurnChanged(isPlayerTurn);
        ThrowTopGUIChangedEvent(isPlayerTurn);
        if (isPlayerTurn)
        {
            rulers[playerTurn].GetAttackableFortress(ref attackableForts);
            if (AttackablesChanged != null)
                AttackablesChanged(attackableForts);
        }

        if (RulerChanged != null)
            RulerChanged(rulers[playerTurn]);

        Resource income = rulers[playerTurn].GetIncome();

        if (isPlayerTurn)
            yield return topBar.AnimateResources(income);

        rulers[playerTurn].AddResources(income);
        SaveWorld();
        if (isPlayerTurn)
        {
            enableInput = true;
            shouldShowSides = true;
            ShowSidesPanel(true);
        }
        else
        {
            StartCoroutine(Act());
        }
    }

    /// <summary>
    /// At the end of the player's turn this clears scouting and hides the sides panel. Every call
    /// advances riots, then hands over to ChangeTurn.
    /// </summary>
    public void NextTurn()
    {
        ThrowTopGUIChangedEvent(false);
        if (IsPlayerTurn)
        {
            shouldShowSides = false;
            ShowSidesPanel(false);
            ResetScout();
        }
        ProgressRiot();
        StartCoroutine(ChangeTurn());
    }

    /// <summary>
    /// Does nothing once the game has ended. When more than one ruler remains, it advances
    /// playerTurn. Wrapping past the last ruler raises PhaseChanged, waits for leprechaun and
    /// tutorial holds, resets to 0 and advances the clock. Defeated rulers are skipped through
    /// NextTurn. With one ruler left, nothing happens and input stays off.
    /// </summary>
    private IEnumerator ChangeTurn()
    {
        if (isEnded)
            yield break;

        enableInput = false;

        int rulersLeft = 0;
        for (int i = 0; i < rulers.Count; i++)
        {
            if (!rulers[i].IsDefeated)
                rulersLeft++;
        }

        if (rulersLeft > 1)
        {
            playerTurn++;

            if (playerTurn >= rulers.Count)
            {
                if (this.PhaseChanged != null)
                    PhaseChanged();

                while (waiting)
                    yield return null;

                while (waitingTutorial)
                    yield return null;

                playerTurn = 0;
                clockController.ProgressClock();
            }

            if (rulers[playerTurn].IsDefeated)
                NextTurn();
            else if(!isEnded)
                StartCoroutine(StartTurn());
        }
    }


    /// <summary>
    /// The AI turn: attacks while EP covers them, then an optional assassination, quests and
    /// defence assignment, then NextTurn. A battle the player must fight sets isChangingScene,
    /// which ends the loop and skips the rest of the turn. LoadWorld later restarts Act for the
    /// same ruler.
    /// </summary>
    private IEnumerator Act()
    {                
        Ruler AI = rulers[playerTurn];
        ZenvonixAI.BeginAI(AI);

        bool isTutorial = !Data.IsFinishedTutorial();

        bool isChangingScene = false;

        // Units are taken out of forts first, so attack requests can draw on all of them.
        AI.UnassignAllUnits();
        
        // attack
        while (AI.EP >= ZenvonixConstants.ACTION_ATTACK_COST && !isChangingScene)
        {
            AttackRequest req = isTutorial ? ZenvonixAI.TryAttackTutorial() : ZenvonixAI.TryAttack();
            if (req == null)
                break;
            // Only battles with the player against a non-empty fort leave the scene; the rest
            // finish inside ProcessAttackRequest.
            if (req.isPlayerInvolved && !req.target.IsEmpty)
                isChangingScene = true;

            // Waits in 0.1-second steps for upgrade animations, so they don't overlap the attack
            // sequence.
            while (isUpgradingFortress)
                yield return new WaitForSeconds(0.1f);

            // The AI may riot its target before attacking. This needs the stored DATA_TACTICS_RIOT flag, at
            // least 2 EP plus the 3 the attack still needs, an owned non-empty target, and a coin flip.
            if (ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_RIOT) && AI.EP >= ZenvonixConstants.ACTION_RIOT_COST + ZenvonixConstants.ACTION_ATTACK_COST && req.target.Owner != 0 && !req.target.IsEmpty && AzureRNG.FlipCoin())
                yield return StartCoroutine(DoRiot(req.target));

            // Each request runs to completion, including camera moves and notifications, before EP
            // is checked again.
            yield return StartCoroutine(ProcessAttackRequest(req));
        }
        
        if (!isEnded && !isChangingScene)
        {
            // assassinates
            if (ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TACTICS_ASSASSIN) && AI.EP >= ZenvonixConstants.ACTION_ASSASSINATE_COST && AzureRNG.FlipCoin())
            {
                // Assassination targets are non-empty forts owned by another ruler, never neutral
                // ones. It needs the stored DATA_TACTICS_ASSASSIN flag, 3 EP and a coin flip.
                List<Fortress> fs = forts.Where(f => !f.IsOwnedBy(playerTurn + 1) && !f.IsEmpty && !f.IsOwnedBy(0)).ToList();
                if (fs != null && fs.Count > 0)
                    yield return StartCoroutine(DoAssassinate(fs[AzureRNG.PickRandomIndex(fs.Count)]));
            }

            // quests
            int ep = AI.EP;
            // Uses a copy of EP as a budget. Each round, a coin flip either just spends 1 or sends
            // a random hero of the two on a quest, so 3 EP allows at most three quest attempts.
            // The first refused quest ends the loop.
            while (ep >= 1)
            {
                if (AzureRNG.FlipCoin())
                    ep -= 1;
                else
                {
                    int heroID = AzureRNG.FlipCoin() ? AI.Hero1ID : AI.Hero2ID;
                    bool ok = questController.GoQuestAI(heroID, AI);
                    if (!ok)
                        break;
                    ep -= 1;
                }
            }

            // Units are taken out again and, outside the tutorial, reassigned to defence before
            // the turn ends.
            AI.UnassignAllUnits();

            if (!isTutorial)
                ZenvonixAI.AssignDefense();

            while (isUpgradingFortress)
                yield return new WaitForSeconds(0.1f);

            ZenvonixAI.EndAI();
            NextTurn();
        }
    }

    public void ChangeState(STATE newState)
    {
        state = newState;
        if (StateChanged != null)
            StateChanged(state);
    }

    /// <summary>
    /// Clamps the camera centre symmetrically about the world origin. For example, stage corners at
    /// x -100 and 100 give a half-width of 100. An orthographic size of 50 at 16:9 shows 88.9
    /// either side, so the camera x is held between -11.1 and 11.1.
    /// </summary>
    private void AdjustCamera()
    {
        aspectRatio = (Screen.width + 0f) / (Screen.height + 0f);
        deltas.x = (bottomRight.position.x - topLeft.position.x) * 0.5f;
        deltas.y = (topLeft.position.y - bottomRight.position.y) * 0.5f;

        float stageAspect = mainCamera.orthographicSize * aspectRatio;
        boundary.x = deltas.x - stageAspect;
        boundary.y = deltas.y - mainCamera.orthographicSize;

        Vector3 pos = mainCamera.transform.position;
        if (pos.x < -boundary.x)
            pos.x = -boundary.x;
        else if (pos.x > boundary.x)
            pos.x = boundary.x;
        if (pos.y < -boundary.y)
            pos.y = -boundary.y;
        else if (pos.y > boundary.y)
            pos.y = boundary.y;

        mainCamera.transform.position = pos;
    }

    /// <summary>
    /// Ignored while a notification is showing. The selection is made one frame later and plays the
    /// capital's castle sound.
    /// </summary>
    public void GoToCapital()
    {
        if (!isShowingNotif)
            StartCoroutine(StartGoToCapital());
    }

    private IEnumerator StartGoToCapital()
    {
        yield return null;
        HighlightFortress(GetPlayerCapital(0));
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.CastleSounds[selectedFortress.type]);
    }

    public void GoToCurrentRulerCapital()
    {
        GoToFortress(GetPlayerCapital(playerTurn));
    }

    /// <summary>
    /// Shows the release button, selects the fort (which highlights it and raises FortressChanged),
    /// and centres the camera on it.
    /// </summary>
    private void HighlightFortress(Fortress fort)
    {
        fortressReleaseButton.SetActive(true);
        SelectedFortress = fort;
        CenterCamera(selectedFortress.transform.position);
    }

    public Coroutine GoToFortress(Fortress fort)
    {
        return CenterCamera(fort.transform.position);
    }

    /// <summary>
    /// Centres on the mean position of the forts in the region; the LINQ query is enumerated twice,
    /// once to sum and once to count.
    /// </summary>
    public Coroutine GoToRegion(int region)
    {
        IEnumerable<Fortress> regionForts = forts.Where(fort => fort.Region == region);
        Vector3 avg = Vector3.zero;
        foreach (Fortress regionFort in regionForts)
            avg += regionFort.transform.position;
        avg /= regionForts.Count();
        return CenterCamera(avg);
    }

    public void RehighlightFortress()
    {
        if (selectedFortress != null)
            HighlightFortress(selectedFortress);
    }

    /// <summary>
    /// Finds the clamped target by moving the camera to pos, clamping it, reading the result, and
    /// putting the camera back. It moves only if the target differs. If a glide is already running,
    /// cameraT is reset so that glide continues toward the new target, and null is returned. So a
    /// caller that yields on the result waits a single frame, not for the move.
    /// </summary>
    public Coroutine CenterCamera(Vector3 pos)
    {
        startingPosCamera = mainCamera.transform.position;
        mainCamera.transform.position = pos;
        AdjustCamera();
        targetPosCamera = mainCamera.transform.position;
        mainCamera.transform.position = startingPosCamera;
        if (startingPosCamera != targetPosCamera)
        {
            cameraT = 0;
            if (!isCameraMoving)
                return StartCoroutine(MoveCamera(pos));
        }
        return null;
    }

    /// <summary>
    /// Eases from startingPosCamera to targetPosCamera over CAMERA_MOVE_DURATION. Both fields are
    /// read on every frame, so a later CenterCamera call redirects the glide.
    /// </summary>
    private IEnumerator MoveCamera(Vector3 pos)
    {
        isCameraMoving = true;
        float duration = CAMERA_MOVE_DURATION;
        while (cameraT < duration)
        {
            cameraT += Time.deltaTime;
            if (cameraT > duration)
                cameraT = duration;

            mainCamera.transform.position = Vector3.Lerp(startingPosCamera, targetPosCamera, cameraCurve.Evaluate(cameraT / duration));
            yield return null;
        }
        isCameraMoving = false;
    }

    /// <summary>
    /// Clears the selection and any drag in progress, and hides the release button that
    /// HighlightFortress showed.
    /// </summary>
    public void RelaseaseSelectedFortress()
    {
        SelectedFortress = null;
        isDragging = false;
        totalTouchDistance = 0;
        fortressReleaseButton.SetActive(false);
    }

    /// <summary>
    /// Runs only while enableInput is set. It follows one touch in three phases, tap, drag and
    /// release, with the action on release chosen by state. Touches that start over a GUI collider
    /// under the HUD camera do not pan or select.
    /// </summary>
    private void Update()
    {
        if (!enableInput)
            return;

        Vector3 mousePos = InputHelper.TapPosition;        

        switch (state)
        {
            case STATE.NORMAL:
                {
                    if (InputHelper.IsTapping)
                    {
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask))
                        {
                            isDragging = true;
                            lastMousePos = mousePos;

                            RaycastHit hit;
                            // The nearest hit across the fortress and overlay layers wins. When an
                            // overlay object is in front, lastObject is not set, so the fortress
                            // behind it cannot be picked by that touch.
                            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                            {
                                GameObject touchedObject = hit.collider.gameObject;
                                if (touchedObject.layer == fortressLayer)
                                    lastObject = touchedObject;
                            }
                        }
                    }
                    else if (InputHelper.IsDragging)
                    {
                        if (isDragging && mousePos != lastMousePos)
                        {
                            // Screen pixels become world units through the screen height. On a
                            // 1080-high screen a 54-pixel drag moves the camera 54/1080*320 = 16
                            // units, in the opposite direction, so the map follows the finger.
                            Vector3 touchPosDelta = mousePos - lastMousePos;
                            touchPosDelta.x = touchPosDelta.x / screenVector.y * normalLength;
                            touchPosDelta.y = touchPosDelta.y / screenVector.y * normalLength;

                            mainCamera.transform.position -= touchPosDelta;

                            totalTouchDistance += touchPosDelta.magnitude;
                            // In NORMAL, moving past the tolerance also clears the current
                            // selection, not just the pending tap.
                            if (totalTouchDistance > touchToleranceDistance)
                            {
                                if (lastObject != null)
                                    lastObject = null;
                                if (SelectedFortress != null)
                                    SelectedFortress = null;
                            }

                            AdjustCamera();
                            lastMousePos = mousePos;
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask) &&
                            Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                        {
                            // Only a release on the same fortress that was tapped selects it.
                            // Releasing on a different fortress clears the selection, and
                            // releasing on open ground leaves the selection as it is.
                            if (hit.collider.gameObject == lastObject)
                            {
                                Fortress fort = hit.collider.gameObject.GetComponent<Fortress>();
                                HighlightFortress(fort);
                                fort.Squish();
                                AzureSoundManager2D.PlaySFX(ZenvonixSounds.CastleSounds[selectedFortress.type]);
                            }
                            else
                            {
                                SelectedFortress = null;
                            }
                        }

                        isDragging = false;
                        totalTouchDistance = 0;
                    }
                }break;
            case STATE.INVADE:
                {
                	// examine enemy
                    if (InputHelper.IsTapping)
                    {
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask))
                        {
                            isDragging = true;
                            lastMousePos = mousePos;

                            RaycastHit hit;
                            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                            {
                                GameObject touchedObject = hit.collider.gameObject;
                                if (touchedObject.layer == fortressLayer)
                                    lastObject = touchedObject;
                            }                            
                        }
                    }
                    else if (InputHelper.IsDragging)
                    {
                        if (isDragging && mousePos != lastMousePos)
                        {
                            Vector3 touchPosDelta = mousePos - lastMousePos;
                            touchPosDelta.x = touchPosDelta.x / screenVector.y * normalLength;
                            touchPosDelta.y = touchPosDelta.y / screenVector.y * normalLength;

                            mainCamera.transform.position -= touchPosDelta;

                            totalTouchDistance += touchPosDelta.magnitude;
                            if (totalTouchDistance > touchToleranceDistance)
                            {
                                lastObject = null;
                            }

                            AdjustCamera();
                            lastMousePos = mousePos;
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask) &&
                            Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                        {
                            if (hit.collider.gameObject == lastObject)
                            {
                                Fortress fort = hit.collider.gameObject.GetComponent<Fortress>();
								// Tapping the selected fort opens its own formation with true as
								// the second argument. Tapping any other fort records it as the
								// target and shows its enemies, without checking that it is a
								// neighbour.
								if(fort == selectedFortress)
									formationController.ShowUnits(fort, true);
								else
								{
									targetFortress = fort;
									EnemyInfoController.ShowEnemies(fort);
								}
                            }
                        }

                        isDragging = false;
                        totalTouchDistance = 0;
                    }
                }break;
            case STATE.ARRANGE:
                {
                    if (InputHelper.IsTapping)
                    {
                        RaycastHit hit;
                        // ARRANGE raycasts through the HUD camera. A tap on a position or a
                        // character starts a drag (true), and a release reports the position under
                        // it, or null when there is none (false).
                        if (Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), out hit, 200f, positionLayerMask | characterLayerMask))
                        {
                            if (ObjectDragged != null)
                                ObjectDragged(hit.collider.gameObject, true);
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), out hit, 200f, positionLayerMask))
                        {
                            if (ObjectDragged != null)
                                ObjectDragged(hit.collider.gameObject, false);
                        }
                        else
                        {
                            if (ObjectDragged != null)
                                ObjectDragged(null, false);
                        }
                    }
                }break;
			case STATE.SCOUT:
				{
					if (InputHelper.IsTapping)
                    {
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask))
                        {
                            isDragging = true;
                            lastMousePos = mousePos;

                            RaycastHit hit;
                            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                            {
                                GameObject touchedObject = hit.collider.gameObject;
                                if (touchedObject.layer == fortressLayer)
                                    lastObject = touchedObject;
                            }                            
                        }
                    }
                    else if (InputHelper.IsDragging)
                    {
                        if (isDragging && mousePos != lastMousePos)
                        {
                            Vector3 touchPosDelta = mousePos - lastMousePos;
                            touchPosDelta.x = touchPosDelta.x / screenVector.y * normalLength;
                            touchPosDelta.y = touchPosDelta.y / screenVector.y * normalLength;

                            mainCamera.transform.position -= touchPosDelta;

                            totalTouchDistance += touchPosDelta.magnitude;
                            if (totalTouchDistance > touchToleranceDistance)
                            {
                                lastObject = null;
                            }

                            AdjustCamera();
                            lastMousePos = mousePos;
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask) &&
                            Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                        {
                            if (hit.collider.gameObject == lastObject)
                            {
                                Fortress fort = hit.collider.gameObject.GetComponent<Fortress>();
                            	// Already-scouted forts show their units at no cost. Otherwise the
                            	// player's EP must cover the scout cost before DoScout runs.
                            	if(fort.IsScouted)											
									formationController.ShowUnits(fort, false);
								else if(rulers[0].EP < ZenvonixConstants.ACTION_SCOUT_COST)
								{
									AzureSoundManager2D.PlaySFX("SFX_NextFail");
									hintController.Show(HintPanelController.HINT.MARCH_NO_EP);	
								}
								else
								{
									AzureSoundManager2D.PlaySFX("SFX_Extension");
                                    StartCoroutine(DoScout(fort));
								}
                            }
                        }

                        isDragging = false;
                        totalTouchDistance = 0;
                    }					
				}break;
			case STATE.RIOT:
				{
					if (InputHelper.IsTapping)
                    {
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask))
                        {
                            isDragging = true;
                            lastMousePos = mousePos;

                            RaycastHit hit;
                            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                            {
                                GameObject touchedObject = hit.collider.gameObject;
                                if (touchedObject.layer == fortressLayer)
                                    lastObject = touchedObject;
                            }                            
                        }
                    }
                    else if (InputHelper.IsDragging)
                    {
                        if (isDragging && mousePos != lastMousePos)
                        {
                            Vector3 touchPosDelta = mousePos - lastMousePos;
                            touchPosDelta.x = touchPosDelta.x / screenVector.y * normalLength;
                            touchPosDelta.y = touchPosDelta.y / screenVector.y * normalLength;

                            mainCamera.transform.position -= touchPosDelta;

                            totalTouchDistance += touchPosDelta.magnitude;
                            if (totalTouchDistance > touchToleranceDistance)
                            {
                                lastObject = null;
                            }

                            AdjustCamera();
                            lastMousePos = mousePos;
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask) &&
                            Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                        {
                            if (hit.collider.gameObject == lastObject)
                            {
                                Fortress fort = hit.collider.gameObject.GetComponent<Fortress>();
								// Only the player's EP is checked before DoRiot runs, on any
								// tapped fortress.
								if(rulers[0].EP < ZenvonixConstants.ACTION_RIOT_COST)
								{
									AzureSoundManager2D.PlaySFX("SFX_NextFail");
									hintController.Show(HintPanelController.HINT.MARCH_NO_EP);	
								}
								else
								{									
									AzureSoundManager2D.PlaySFX("SFX_Extension");
                                    StartCoroutine(DoRiot(fort));
								}
                            }
                        }

                        isDragging = false;
                        totalTouchDistance = 0;
                    }
				}break;
			case STATE.ASSASSINATE:
				{
					if (InputHelper.IsTapping)
                    {
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask))
                        {
                            isDragging = true;
                            lastMousePos = mousePos;

                            RaycastHit hit;
                            if (Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                            {
                                GameObject touchedObject = hit.collider.gameObject;
                                if (touchedObject.layer == fortressLayer)
                                    lastObject = touchedObject;
                            }                            
                        }
                    }
                    else if (InputHelper.IsDragging)
                    {
                        if (isDragging && mousePos != lastMousePos)
                        {
                            Vector3 touchPosDelta = mousePos - lastMousePos;
                            touchPosDelta.x = touchPosDelta.x / screenVector.y * normalLength;
                            touchPosDelta.y = touchPosDelta.y / screenVector.y * normalLength;

                            mainCamera.transform.position -= touchPosDelta;

                            totalTouchDistance += touchPosDelta.magnitude;
                            if (totalTouchDistance > touchToleranceDistance)
                            {
                                lastObject = null;
                            }

                            AdjustCamera();
                            lastMousePos = mousePos;
                        }
                    }
                    else if (InputHelper.IsReleasing)
                    {
                        RaycastHit hit;
                        if (!Physics.Raycast(HUDCamera.ScreenPointToRay(mousePos), 200f, guiLayerMask) &&
                            Physics.Raycast(mainCamera.ScreenPointToRay(mousePos), out hit, 200f, fortressLayerMask | overlayLayerMask))
                        {
                            if (hit.collider.gameObject == lastObject)
                            {
                                Fortress fort = hit.collider.gameObject.GetComponent<Fortress>();
								// Same EP gate for the assassination cost; the tapped fort goes
								// straight to DoAssassinate.
								if(rulers[0].EP < ZenvonixConstants.ACTION_ASSASSINATE_COST)
								{
									AzureSoundManager2D.PlaySFX("SFX_NextFail");
									hintController.Show(HintPanelController.HINT.MARCH_NO_EP);	
								}
								else
								{
									AzureSoundManager2D.PlaySFX("SFX_Extension");
                                    StartCoroutine(DoAssassinate(fort));
								}
                            }
                        }

                        isDragging = false;
                        totalTouchDistance = 0;
                    }
				}break;
        }
    }
}
