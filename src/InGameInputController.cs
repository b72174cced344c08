/*
 * Runs a turn-based battle scene as a Unity component: each frame it reads taps, drags and
 * releases, and moves an input state machine that selects units, targets attacks, skills and
 * items, swipes between camera views, or drags units between battle positions. A player action
 * starts PlayerTurnAttack, which chains coroutines in a fixed order: the action's result, poison
 * ticks, the opponent's turn, weather and regeneration, calling CheckVictory whenever a unit dies.
 * The isWaiting and isInputEnabled flags are shared with those coroutines so that Update ignores
 * input while a turn or camera move plays. Awake deploys units from the shared battle setup, Start
 * positions them and opens the first turn, and static events tell other components about battle
 * end, unit changes and field changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Ingame/InGameInputController")]
public class InGameInputController : MonoBehaviour
{
    /// <summary>
    /// Input states stored by ChangeState. Update only reacts to input in NONE, ACTION, OD,
    /// ORGANIZE, VIEW, VIEW_ENEMY, INVENTORY and the three targeting states; CONFIRM, BATTLE,
    /// USING_ITEM and RESULT make it return before reading any input.
    /// </summary>
    public enum STATE
    {
        NONE                    = 0,
        ACTION                  = 1,
        OD                      = 2,
        ORGANIZE                = 3,
        CONFIRM                 = 4,
        BATTLE                  = 5,
        USING_ITEM              = 6,
        INVENTORY               = 7,
        TARGETING               = 8,
        VIEW                    = 9,
        VIEW_ENEMY              = 10,
        TARGETING_SKILL         = 11,
        TARGETING_ITEM          = 12,
        RESULT                  = 14,
    }
        
    /// <summary>
    /// Maximum distance for every raycast in Update, whether it is cast from the GUI camera or from
    /// the main camera.
    /// </summary>
    private const float raycastRange = 500;
    
    public Camera mainCamera;
    /// <summary>
    /// Start moves each border inward by half the visible width, computed as aspect ratio times
    /// orthographicSize; for example a 1920x1080 screen with size 5 gives about 8.89 units per
    /// border.
    /// </summary>
    public Transform cameraLeftBorder, cameraRightBorder;

    /// <summary>
    /// Update casts from this camera against the GUI layer, so that presses and releases landing on
    /// UI are not also treated as taps on units.
    /// </summary>
    public Camera GUICamera;
    public TransitionAnimator transition;

    /// <summary>
    /// ChangeState raises this before it stores the new state, so a handler that reads State still
    /// sees the previous value.
    /// </summary>
    public event Action<STATE> StateChanged;
    
    /// <summary>
    /// Receives the remaining item count each time ItemUsage is assigned.
    /// </summary>
    public event Action<int> ItemUsed;

    public event Action<InGameCharacter> CharacterChanged;
    
    public event Action<ItemData> ItemChanged;

    /// <summary>
    /// The int is the level of the selected character's first skill when skillIndex is 0, and of
    /// its second skill for any other index.
    /// </summary>
    public event Action<SkillData, int> SkillChanged;
    
    /// <summary>
    /// Raised only from the dungeon branch of CheckVictory; the argument is true when every enemy
    /// is dead and false when every ally is dead.
    /// </summary>
    public static event Action<bool> BattleOver;
    
    /// <summary>
    /// Raised when DeployUnits or DeployDungeonEnemies has finished placing units and linking each
    /// side to its allies and enemies.
    /// </summary>
    public static event Action UnitsChanged;
    
    /// <summary>
    /// RandomizeDungeon passes the negation of the value returned by the field randomizer.
    /// </summary>
    public static event Action<bool> BattlefieldChanged;
    
    /// <summary>
    /// Raised when every ally dies in a dungeon, after StopAll has halted this component's
    /// coroutines.
    /// </summary>
    public static event Action DungeonOver;
    
    /// <summary>
    /// Assigning the property notifies ItemUsed with the new count. Start writes the backing field
    /// directly, so setting the mode's starting limit raises no event.
    /// </summary>
    public int ItemUsage
    {
        get
        {
            return itemUsage;
        }
        
        set
        {
            itemUsage = value;
            
            OnItemUsed(itemUsage);
        }
    }
    
    /// <summary>
    /// Update checks this flag after isWaiting. Coroutines such as StartNoneState, AdjustOrganize
    /// and UseItemPlayer write the field directly instead of going through this property.
    /// </summary>
    public bool IsInputEnabled
    {
        get
        {
            return isInputEnabled;
        }
        
        set
        {
            isInputEnabled = value;
        }
    }
    
    public int SkillIndex
    {
        get
        {
            return skillIndex;
        }
    }
    
    /// <summary>
    /// Tests membership in the list that was built when the controller last entered TARGETING,
    /// TARGETING_SKILL or TARGETING_ITEM.
    /// </summary>
    public bool IsTargetValid(InGameCharacter target)
    {
        return validTargets.Contains(target);
    }
    
    /// <summary>
    /// Start overwrites this with the dungeon, PVP or skirmish limit, depending on the battle mode.
    /// </summary>
    private int itemUsage = ZenvonixConstants.ITEM_USAGE_MAX_SKIRMISH;

    public UIPanel reductionPanel;
    public UILabel reductionLabel;
    public UISprite reductionIcon, weatherIcon;

    public Azure2DLayouter layouter;
    
    /// <summary>
    /// Awake fills these fields. layerCharacter and layerEnemy hold layer indices, which Update
    /// compares with gameObject.layer, while layerMask, layerGUIMask and layerPositionMask hold bit
    /// masks (1 &lt;&lt; index) for the raycasts.
    /// </summary>
    int layerMask;
    int layerCharacter, layerEnemy;
    int layerGUIMask;
    int layerPositionMask;

    /// <summary>
    /// The ally chosen to act. Input code changes it through SelectedCharacter so that
    /// CharacterChanged listeners are notified.
    /// </summary>
    InGameCharacter selectedChar;
    InGameCharacter selectedTarget;

    /// <summary>
    /// Both arrays are read at six slots: indexes 0 to 3 form the field and 4 and 5 the reserve
    /// (see HideAllyReserve and CreateBattleResult). The order is resynced from the battle
    /// positions before units are reorganized.
    /// </summary>
    public InGameCharacter[] allies;
    public InGameCharacter[] enemies;

    /// <summary>
    /// Parallel to allies by index. DeployUnits and Start loop over allies.Length and index both
    /// position arrays with it, so each position array needs at least that many entries.
    /// </summary>
    public BattlePosition[] allyPositions;
    public Transform centerBattlePosAlly;
    public BattlePosition[] enemyPositions;
    public Transform centerBattlePosEnemy;
    /// <summary>
    /// Every BattlePosition in the scene, found once in Awake, on both sides; ApplyWeatherEffect
    /// walks these instead of the unit arrays.
    /// </summary>
    BattlePosition[] allPositions;
    
    ZenvonixBattleAI AI;

    private BattleAnimationController battleAnimation;
    private InGameEffectsModule effectController;
    private PopUpTextController textController;

    /// <summary>
    /// The view coroutines set targetPosition to one of the anchors below and call Tween, while
    /// StartNoneState and TweenCameraToBattle call TweenBack; each one polls IsTweening before it
    /// continues.
    /// </summary>
    public AzurePositionTweener cameraTweener;
    public Transform cameraLeftAnchor, cameraRightAnchor;

    /// <summary>
    /// lastState is recorded only when item targeting starts, and CancelItem restores it.
    /// </summary>
    STATE state;
    STATE lastState;

    private ItemData selectedItem;
    private SkillData selectedSkill;
    
    public static InGameInputController Instance
    {
        get { return instance; }
    }
    public STATE State
    {
        get { return state; }
    }

    /// <summary>
    /// The setter raises CharacterChanged on every assignment, including null and an unchanged
    /// value.
    /// </summary>
    public InGameCharacter SelectedCharacter
    {
        get { return selectedChar; }
        set
        {
            selectedChar = value;
            OnCharacterChanged(selectedChar);
        }
    }

    public InGameCharacter SelectedTarget
    {
        get { return selectedTarget; }
        set { selectedTarget = value; }
    }
    
    /// <summary>
    /// The setter reads the skill level from selectedChar, so a character must be selected and
    /// skillIndex assigned before this is set; EnterTargetingSkill keeps that order.
    /// </summary>
    public SkillData SelectedSkill
    {
        get { return selectedSkill; }
        set { selectedSkill = value;
            OnSkillChanged(selectedSkill, skillIndex == 0 ? selectedChar.Skill1Level : selectedChar.Skill2Level);
        }
    }

    public ItemData SelectedItem
    {
        get { return selectedItem; }
        set { selectedItem = value;
            OnItemChanged(selectedItem);
        }
    }
    
    /// <summary>
    /// Each raise helper checks for subscribers first, because invoking an event with no handlers
    /// would throw.
    /// </summary>
    void OnStateChanged(STATE state)
    {
        if (StateChanged != null)
        {
            StateChanged(state);
        }
    }
    
    void OnItemUsed(int left)
    {
        if (ItemUsed != null)
        {
            ItemUsed(left);
        }
    }
    
    void OnCharacterChanged(InGameCharacter character)
    {
        if (CharacterChanged != null)
        {
            CharacterChanged(character);
        }
    }
    
    void OnItemChanged(ItemData item)
    {
        if (ItemChanged != null)
        {
            ItemChanged(item);
        }
    }
    
    void OnSkillChanged(SkillData skill, int level)
    {
        if (SkillChanged != null)
        {
            SkillChanged(skill, level);
        }
    }

    /// <summary>
    /// isPreviouslyEnabled is set on a press that Update accepts and cleared on release; drag and
    /// release handling require it, so a release with no accepted press before it is ignored.
    /// </summary>
    bool isInputEnabled;
    bool isPreviouslyEnabled;

    /// <summary>
    /// Remembered from the press, so that a gesture that began on the GUI is also dropped when it
    /// is released over the world.
    /// </summary>
    bool tapHitGUI;
    bool isCharacterHit;

    /// <summary>
    /// True while turn, camera or wave coroutines run; Update returns at once while it is set.
    /// </summary>
    bool isWaiting = false;
    /// <summary>
    /// Copied from Communicator.IsAttacking in Start. It decides whether the opponent acts before
    /// or after the weather and regeneration steps in PlayerTurnAttack.
    /// </summary>
    bool isAttacking = false;
    
    /// <summary>
    /// Entry coroutine for NONE. It waits for the camera to return before it shows health bars,
    /// hides both reserves and re-enables input, so taps cannot arrive while the view is still
    /// moving.
    /// </summary>
    private IEnumerator StartNoneState()
    {
        isWaiting = true;
        
        cameraTweener.TweenBack();
        
        while (cameraTweener.IsTweening)
        {
            yield return null;
        }
        
        battleAnimation.ShowAllHealthbar();
        
        HideAllyReserve();
        HideEnemyReserve();

        isWaiting = false;
        isInputEnabled = true;
    }

    /// <summary>
    /// The ally reserve is shown before the pan starts so it is already visible while the camera
    /// moves. Input is left as it was.
    /// </summary>
    private IEnumerator StartViewState()
    {
        isWaiting = true;
        ShowAllyReserve();

        cameraTweener.targetPosition = cameraLeftAnchor;
        
        cameraTweener.Tween();
        
        while (cameraTweener.IsTweening)
        {
            yield return null;
        }

        isWaiting = false;
    }

    /// <summary>
    /// Mirror of StartViewState for the enemy side: the enemy reserve is revealed and the camera
    /// pans to the right anchor.
    /// </summary>
    private IEnumerator StartViewEnemyState()
    {
        isWaiting = true;
        ShowEnemyReserve();
        
        cameraTweener.targetPosition = cameraRightAnchor;
        
        cameraTweener.Tween();
        
        while (cameraTweener.IsTweening)
        {
            yield return null;
        }
        
        isWaiting = false;
    }

    /// <summary>
    /// Public entry points that start a full player turn from another component; the returned
    /// Coroutine can be yielded on to wait for the whole round.
    /// </summary>
    public Coroutine PlayerAttack(AttackResult result)
    {
        return StartCoroutine(PlayerTurnAttack(result));
    }
    
    public Coroutine PlayerAttack(SkillResult result)
    {
        return StartCoroutine(PlayerTurnAttack(result));
    }
    
    /// <summary>
    /// Round order when the player attacks: result, ally poison, opponent turn, enemy poison,
    /// weather, then regeneration, which itself progresses buffs and returns to NONE. When the
    /// player defends: result, ally poison, weather, regeneration with a wait, opponent turn, enemy
    /// poison, then ally buffs and NONE here. A null result plays no action.
    /// </summary>
    private IEnumerator PlayerTurnAttack(AttackResult result, bool isSkipping = false)
    {
        isWaiting = true;
        ChangeState(STATE.BATTLE);
        
        if (result != null)
        {
            yield return StartCoroutine(PlayAttackResult(result));
        }
        else if (isSkipping)
        {
            yield return StartCoroutine(RegenerateAP(true));
        }

        // false ticks poison on the allies; the enemies' tick follows their own turn.
        yield return StartCoroutine(PlayPoisonAnimation(false));
        
        if (isAttacking)
        {
            yield return StartCoroutine(AITurn());
            yield return StartCoroutine(PlayPoisonAnimation(true));
        }
        
        yield return StartCoroutine(PlayWeatherEffect());
        // The regeneration popups are waited on only when the opponent acts afterwards, which is
        // the defending order.
        yield return StartCoroutine(ExecuteRegenPhase(!isAttacking));
        
        if (!isAttacking)
        {
            yield return StartCoroutine(AITurn());
            yield return StartCoroutine(PlayPoisonAnimation(true));

            for (int i = 0; i < allies.Length; i++)
            {
                if (!allies[i].IsDead)
                {
                    allies[i].ProgressBuff();
                }
            }
            
            ChangeState(STATE.NONE);
        }
        
        isWaiting = false;
    }
    
    /// <summary>
    /// Same round order as the attack overload, but it has no skip branch and plays the skill's
    /// result instead.
    /// </summary>
    private IEnumerator PlayerTurnAttack(SkillResult result)
    {
        isWaiting = true;
        ChangeState(STATE.BATTLE);
        
        if (result != null)
        {
            yield return StartCoroutine(PlaySkillResult(result));
        }
        
        yield return StartCoroutine(PlayPoisonAnimation(false));
        
        if (isAttacking)
        {
            yield return StartCoroutine(AITurn());
            yield return StartCoroutine(PlayPoisonAnimation(true));
        }
        
        yield return StartCoroutine(PlayWeatherEffect());
        
        yield return StartCoroutine(ExecuteRegenPhase(!isAttacking));
        
        if (!isAttacking)
        {
            yield return StartCoroutine(AITurn());
            yield return StartCoroutine(PlayPoisonAnimation(true));

            for (int i = 0; i < allies.Length; i++)
            {
                if (!allies[i].IsDead)
                {
                    allies[i].ProgressBuff();
                }
            }
            
            ChangeState(STATE.NONE);
        }
        
        isWaiting = false;
    }

    /// <summary>
    /// Runs only the opponent's turn and its poison tick, then returns to NONE; Start uses the same
    /// routine to open a battle in which the player defends.
    /// </summary>
    public Coroutine AITutorialAttack()
    {
        return StartCoroutine(AITurnAttack());
    }
    
    IEnumerator AITurnAttack()
    {
        isWaiting = true;
        ChangeState(STATE.BATTLE);
        
        yield return StartCoroutine(AITurn());
        yield return StartCoroutine(PlayPoisonAnimation(true));
        
        isWaiting = false;
        ChangeState(STATE.NONE);
    }
    
    /// <summary>
    /// Ends the organize phase: dead field slots are filled from behind, NONE starts the camera
    /// return, and BATTLE then blocks input. The extra frame lets StartNoneState finish its step
    /// that re-enables input before this routine turns input off. A turn then runs with a null
    /// result and no skip flag, so the reordering costs the player the action.
    /// </summary>
    IEnumerator AdjustOrganize()
    {
        ReorganizeAllies();
        
        ChangeState(STATE.NONE);
        ChangeState(STATE.BATTLE);
        isWaiting = true;
        
        while (cameraTweener.IsTweening)
        {
            yield return null;
        }
        
        yield return null;
        isInputEnabled = false;
        
        AttackResult result = null;
        StartCoroutine(PlayerTurnAttack(result));
    }
    
    /// <summary>
    /// Yields the value returned by the battle animation's Organize call, which carries the new
    /// order of characters and positions.
    /// </summary>
    IEnumerator PlayReorganize(OrganizeResult result)
    {
        yield return battleAnimation.Organize(result.chars, result.positions);
    }
    
    /// <summary>
    /// Plays the attack, then polls IsPlaying. After any death, CheckVictory runs first; unless
    /// that cleared the stage, ReorganizeAll swaps units at once when it is called, and only their
    /// movement animations are then played one after another.
    /// </summary>
    public IEnumerator PlayAttackResult(AttackResult result)
    {
        battleAnimation.PlayBattleAnimation(result);
        
        while (battleAnimation.IsPlaying)
        {
            yield return null;
        }

        if (result.IsTargetDead || result.IsAttackerDead)
        {
            yield return StartCoroutine(CheckVictory());

            if (!isStageClear)
            {
                yield return StartCoroutine(RunAndWaitRoutines(ReorganizeAll()));
            }
        }
    }

    /// <summary>
    /// Plays the skill and then looks for a death among the targets. A target counts only when it
    /// is both flagged as affected and dead; Targets and IsAffectedBySkill are paired by index, so
    /// both must have the same length.
    /// </summary>
    private IEnumerator PlaySkillResult(SkillResult result)
    {
        battleAnimation.PlayBattleAnimation(result);
        
        while (battleAnimation.IsPlaying)
        {
            yield return null;
        }

        bool isAnyTargetDead = false;

        InGameCharacter[] targets = result.Targets;
        bool[] isAffected = result.IsAffectedBySkill;

        for (int i = 0; i < targets.Length; i++)
        {
            if (isAffected[i] && targets[i].IsDead)
            {
                isAnyTargetDead = true;
                break;
            }
        }

        if (isAnyTargetDead)
        {
            yield return StartCoroutine(CheckVictory());

            if (!isStageClear)
            {
                yield return StartCoroutine(RunAndWaitRoutines(ReorganizeAll()));
            }
        }
    }
    
    /// <summary>
    /// true ticks the enemies and false the allies. It is skipped once the stage is cleared, and
    /// IsAnyoneKilled is read only after the animation ends.
    /// </summary>
    private IEnumerator PlayPoisonAnimation(bool enemiesTurn)
    {
        if (isStageClear)
        {
            yield break;
        }
        
        battleAnimation.PlayPoison(enemiesTurn ? enemies : allies);
        
        while (battleAnimation.IsPlaying)
        {
            yield return null;
        }

        if (battleAnimation.IsAnyoneKilled)
        {
            yield return StartCoroutine(CheckVictory());

            if (!isStageClear)
            {
                yield return StartCoroutine(RunAndWaitRoutines(ReorganizeAll()));
            }
        }
    }
    
    /// <summary>
    /// Weather can act only when the weather ID is positive and equal to the current region (the
    /// same test Start uses to show the icon), and then only if the occurrence roll succeeds. It is
    /// skipped in RESULT, after a clear, and before the tutorial is finished.
    /// </summary>
    private IEnumerator PlayWeatherEffect()
    {
        if (state == STATE.RESULT || isStageClear || !Data.IsFinishedTutorial())
        {
            yield break;
        }
        
        int weather = Communicator.CurrentWeather;
        bool validRegion = weather == Communicator.CurrentRegion;
        
        if (validRegion && weather > 0 && AzureRNG.TryChance(ZenvonixConstants.WEATHER_OCCURENCE))
        {
            battleAnimation.HideAllHealthbar();
            
            WeatherResult weatherResult = ApplyWeatherEffect(weather);
            battleAnimation.PlayWeatherAnimation(weatherResult);
            
            while (battleAnimation.IsPlaying)
            {
                yield return null;
            }
            
            if (weatherResult.killedUnits.Count > 0)
            {
                yield return StartCoroutine(CheckVictory());

                if (!isStageClear)
                {
                    yield return StartCoroutine(RunAndWaitRoutines(ReorganizeAll()));
                }
            }
        }
    }
    
    /// <summary>
    /// Builds the outcome of one weather tick. The base chance comes from a table indexed by
    /// weather; defending units use that chance minus twice the fortress reduction, so a table
    /// reduction of 5 lowers their chance by 10.
    /// </summary>
    WeatherResult ApplyWeatherEffect(int weather)
    {
        WeatherResult weatherResult = new WeatherResult();
        weatherResult.currentWeather = Communicator.CurrentWeather;
        
        List<InGameCharacter> affectedUnits = new List<InGameCharacter>(6);
        List<InGameCharacter> killedUnits = new List<InGameCharacter>(6);

        float chance = ZenvonixConstants.WEATHER_AILMENTS_CHANCE[weather];
        float chanceOnDefending = chance - (ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel] * 2);

        // allPositions covers both sides. A unit rolls only if it exists, is alive and does not
        // stand in a reserve position.
        for (int i = 0; i < allPositions.Length; i++)
        {
            InGameCharacter ch = allPositions[i].Character;
            bool isOnField = ch.Position.range != BattlePosition.RANGE.RESERVE;
            
            if (ch.IsExist && !ch.IsDead && isOnField)
            {
                float unitChance = ch.IsDefending ? chanceOnDefending : chance;

                switch (weather)
                {
                    // The unit joins affectedUnits only when ApplyPoison(2) reports that the
                    // poison took hold.
                    case ZenvonixConstants.WEATHER_ACID: // poison
                        if (AzureRNG.TryChance(unitChance))
                        {
                            if (ch.ApplyPoison(2))
                            {
                                affectedUnits.Add(ch);
                            }
                        }
                        weatherResult.text.Add(ch, ZenvonixConstants.COLOR_YELLOW + "POISON");
                        break;
                    // Only this case deals damage here. The damage is an int from Random.Range(50,
                    // 100), so it is 50 to 99 inclusive, and units killed by it go to killedUnits,
                    // which makes PlayWeatherEffect call CheckVictory.
                    case ZenvonixConstants.WEATHER_METEOR: // damage
                        if (AzureRNG.TryChance(unitChance))
                        {
                            int damage = UnityEngine.Random.Range(50, 100);

                            ch.ReduceHealth(damage);
                            affectedUnits.Add(ch);
                            
                            if (ch.IsDead)
                            {
                                killedUnits.Add(ch);
                            }
                            
                            weatherResult.text.Add(ch, ZenvonixConstants.COLOR_RED + damage.ToString());
                        }
                        break;
                    // The unit joins affectedUnits only when ApplyStun(1) reports success; mist
                    // below follows the same rule with ApplySilence(1).
                    case ZenvonixConstants.WEATHER_BLIZZARD: // stun
                        if (AzureRNG.TryChance(unitChance))
                        {
                            if (ch.ApplyStun(1))
                            {
                                affectedUnits.Add(ch);
                            }
                        }
                        weatherResult.text.Add(ch, ZenvonixConstants.COLOR_YELLOW + "STUN");
                        break;
                    case ZenvonixConstants.WEATHER_MIST: // silence
                        if (AzureRNG.TryChance(unitChance))
                        {
                            if (ch.ApplySilence(1))
                            {
                                affectedUnits.Add(ch);
                            }
                        }
                        weatherResult.text.Add(ch, ZenvonixConstants.COLOR_YELLOW + "SILENCE");
                        break;
                }
            }
        }
        
        weatherResult.affectedUnits = affectedUnits;
        weatherResult.killedUnits = killedUnits;
        
        return weatherResult;
    }
    
    /// <summary>
    /// Gives each living unit on one side one AP. The gain is measured as AP after minus AP before,
    /// so a unit whose AP does not rise gets no popup; for example, AP rising from 3 to 4 shows "1
    /// AP". Popups appear only for indexes 0 to 3, and the one-second wait runs whenever any living
    /// unit was processed.
    /// </summary>
    private IEnumerator RegenerateAP(bool alliesTurn)
    {
        InGameCharacter[] units = alliesTurn ? allies : enemies;
        bool isAnyoneRecovered = false;

        for (int i = 0; i < units.Length; i++)
        {
            if (units[i].IsDead)
            {
                continue;
            }

            string text = string.Empty;

            int apValue = units[i].AP;
            units[i].RegenAP(1);
            isAnyoneRecovered = true;

            apValue = units[i].AP - apValue;

            units[i].UpdateAP();

            if (i < 4 && apValue > 0)
            {
                text += ZenvonixConstants.COLOR_BLUE + apValue.ToString() + " AP\n";
            }

            if (text != string.Empty)
            {
                textController.ShowText(i, text, units[i].transform.position);
            }
        }

        if (isAnyoneRecovered)
        {
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// End-of-round recovery for both sides. Allies regenerate HP through HPRegen and RegenHealth,
    /// enemies through GetRegenHP and RecoverHealth. The popup shows the regen amount, but only
    /// when health actually rose. Every living unit also regenerates AP, and its popup shows the
    /// real AP gain.
    /// </summary>
    private IEnumerator ExecuteRegenPhase(bool wait)
    {
        if (isStageClear)
        {
            yield break;
        }

        battleAnimation.ShowAllHealthbar();

        bool isAnyoneRecovered = false;
        Coroutine showText = null;

        for (int i = 0; i < allies.Length; i++)
        {
            if (allies[i].IsDead)
            {
                continue;
            }
            
            string text = string.Empty;

            int hpValue = allies[i].Health;
            int amount = allies[i].HPRegen;

            if (amount > 0)
            {
                allies[i].RegenHealth();

                hpValue = allies[i].Health - hpValue;
                
                if (hpValue > 0)
                {
                    isAnyoneRecovered = true;
                    allies[i].UpdateHealth();

                    if (i < 4)
                    {
                        text += ZenvonixConstants.COLOR_GREEN + amount.ToString() + " HP\n";
                    }
                }
            }

            int apValue = allies[i].AP;
            allies[i].RegenAP();
            isAnyoneRecovered = true;

            apValue = allies[i].AP - apValue;

            allies[i].UpdateAP();

            if (i < 4 && apValue > 0)
            {
                text += ZenvonixConstants.COLOR_BLUE + apValue.ToString() + " AP\n";
            }

            if (text != string.Empty)
            {
                // Only the last popup coroutine is kept. Waiting on it stands for the whole group,
                // because every popup starts in this same frame.
                showText = textController.ShowText(i, text, allies[i].transform.position);
            }
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].IsDead)
            {
                continue;
            }
            
            string text = string.Empty;

            int hpValue = enemies[i].Health;
            int amount = enemies[i].GetRegenHP();

            if (amount > 0)
            {
                enemies[i].RecoverHealth(amount);

                hpValue = enemies[i].Health - hpValue;
                
                if (hpValue > 0)
                {
                    isAnyoneRecovered = true;
                    enemies[i].UpdateHealth();

                    if (i < 4)
                    {
                        text += ZenvonixConstants.COLOR_GREEN + amount.ToString() + " HP\n";
                    }
                }
            }

            int apValue = enemies[i].AP;
            enemies[i].RegenAP();
            isAnyoneRecovered = true;

            apValue = enemies[i].AP - apValue;

            enemies[i].UpdateAP();

            if (i < 4 && apValue > 0)
            {
                text += ZenvonixConstants.COLOR_BLUE + apValue.ToString() + " AP\n";
            }

            if (text != string.Empty)
            {
                // Enemy popups use slots 4 to 7 (index plus 4), so they do not collide with ally
                // slots 0 to 3.
                showText = textController.ShowText((i + 4), text, enemies[i].transform.position);
            }
        }

        // If no popup was shown, showText is null and yielding it only waits one frame.
        if (wait && isAnyoneRecovered)
        {
            yield return showText;
        }

        SelectedCharacter = null;

        // When the player attacks, this phase ends the round: living allies progress their buffs
        // and the state returns to NONE. When defending, PlayerTurnAttack does this after the
        // opponent's turn instead.
        if (isAttacking)
        {
            for (int i = 0; i < allies.Length; i++)
            {
                if (!allies[i].IsDead)
                {
                    allies[i].ProgressBuff();
                }
            }
            
            ChangeState(STATE.NONE);
        }
    }

    /// <summary>
    /// Runs the routines one at a time, each to completion, and removes each one from the caller's
    /// list as it finishes; an empty list finishes at once.
    /// </summary>
    IEnumerator RunAndWaitRoutines(List<IEnumerator> routines)
    {
        while (routines.Count > 0)
        {
            yield return StartCoroutine(routines[0]);
            routines.RemoveAt(0);
        }
    }
    
    IEnumerator TweenCameraToAllies()
    {
        cameraTweener.targetPosition = cameraLeftAnchor;
        cameraTweener.Tween();
        
        while (cameraTweener.IsTweening)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Public camera helpers for other components; each returns a Coroutine that completes when the
    /// tween stops.
    /// </summary>
    public Coroutine SetCameraAlliesView()
    {
        return StartCoroutine(TweenCameraToAllies());
    }
    
    IEnumerator TweenCameraToBattle()
    {
        cameraTweener.TweenBack();

        while (cameraTweener.IsTweening)
        {
            yield return null;
        }
    }
    
    public Coroutine SetCameraBattleView()
    {
        return StartCoroutine(TweenCameraToBattle());
    }
    
    /// <summary>
    /// Sequence after a dungeon wave is won: achievement, anthem, banner, recovery of the surviving
    /// allies, a covering transition, loading of the next wave, then the reveal and NONE.
    /// isStageClear is cleared only at the end, so the turn steps that check it stay skipped
    /// throughout.
    /// </summary>
    IEnumerator WaveClearPhase()
    {
        // The base ID of the first enemy slot selects which achievement is reported; any other ID
        // reports none.
        switch (enemies[0].BaseChar.ID)
        {
            case 18:
                ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.OxSlayer);
                break;
            case 20:
                ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.MantisSlayer);
                break;
            case 21:
                ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.DrakeSlayer);
                break;
            case 27:
                ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.ValkSlayer);
                break;
        }
        
        ChangeState(STATE.BATTLE);
        
        // CheckVictory lowered the music volume just before this; the anthem waits until that fade
        // is done.
        while (AzureSoundManager2D.IsInterpolatingBGM)
        {
            yield return null;
        }
        
        // The second anthem plays when (Wave - 1) is a multiple of five; for example wave 6 gives
        // 5 % 5 == 0, while wave 5 gives 4 and plays the usual anthem.
        AzureSoundManager2D.PlaySFX((DungeonController.Wave - 1) % 5 == 0 ? "SFX_VictoryAnthem2" : "SFX_VictoryAnthem");
        
        BattleWaveClearedAnimation.Play();

        while (BattleWaveClearedAnimation.IsPlaying)
        {
            // BATTLE is set again on every frame of the banner, so any state set in the meantime
            // is replaced and Update keeps ignoring taps; listeners receive StateChanged once per
            // frame.
            ChangeState(STATE.BATTLE);
            
            yield return null;
        }
        
        battleAnimation.ShowAllHealthbar();
        
        // Each living ally gets the same fixed HP and AP from the constants, is cured of
        // everything and progresses its buffs; popups are skipped for allies in reserve range.
        int healthRecovery = ZenvonixConstants.DUNGEON_HP_RECOVER;
        int apRecovery = ZenvonixConstants.DUNGEON_AP_RECOVER;

        string text = ZenvonixConstants.COLOR_GREEN + healthRecovery + " HP\n" + ZenvonixConstants.COLOR_BLUE + apRecovery + " AP";
        
        for (int i = 0; i < allies.Length; i++)
        {
            if (!allies[i].IsDead)
            {
                allies[i].RecoverHealth(healthRecovery);
                allies[i].RecoverAP(apRecovery);
                
                if (allies[i].Range != ZenvonixConstants.RANGE_RESERVE)
                    battleAnimation.ShowTextWithIndex(text, allies[i], i);
                
                allies[i].UpdateHealth();
                allies[i].UpdateAP();
                allies[i].CureAll();
                
                allies[i].ProgressBuff();
            }
        }

        yield return new WaitForSeconds(1f);

        transition.gameObject.SetActive(true);
        transition.Show();

        while (transition.IsAnimating)
        {
            yield return null;
        }
        
        HideAllyReserve();

        // StartCoroutine runs WaitLoadField up to its first yield before returning, so its
        // FieldLoaded handler is subscribed before RandomizeDungeon changes the field.
        var wait = StartCoroutine(WaitLoadField());

        RandomizeDungeon();

        // Every fifth wave is a boss wave; for example wave 10 gives 10 % 5 == 0, and the banner
        // gains a coloured second line.
        bool isBoss = DungeonController.Wave % 5 == 0;
        string textSuffix = isBoss ? "\n[dd1133]BOSS BATTLE[-]" : string.Empty;

        BattleMiddleTextAnimation.Play("wAVE " + DungeonController.Wave + textSuffix);

        while (BattleMiddleTextAnimation.IsPlaying)
        {
            yield return null;
        }

        yield return wait;

        // Wave 25 plays the second theme because it is a multiple of five, wave 21 the third theme
        // because it is above 20, and wave 7 the base theme. Music restarts only when the choice
        // differs from lastBGM.
        string normalBGM = DungeonController.Wave > 20 ? "Zenvonix - Battle Theme 3" : "Zenvonix - Battle Theme";
        string bgm = DungeonController.Wave % 5 == 0 ? "Zenvonix - Battle Theme 2" : normalBGM;
        
        if (lastBGM != bgm)
        {
            AzureSoundManager2D.PlayBGM(bgm);
            lastBGM = bgm;
        }

        AzureSoundManager2D.SetBGMVolume(1, true);

        transition.Hide();

        while (transition.IsAnimating)
        {
            yield return null;
        }

        transition.gameObject.SetActive(false);
        SelectedCharacter = null;
        ChangeState(STATE.NONE);
        isStageClear = false;
    }

    /// <summary>
    /// Waits until FieldLoaded has fired twice, counting through a captured local, then
    /// unsubscribes the same delegate. It forces a collection and yields the unload operation, so
    /// the caller resumes only after unused assets have been released.
    /// </summary>
    IEnumerator WaitLoadField()
    {
        int loadCount = 0;
        Action act = delegate { loadCount++; };

        BackgroundLoader.FieldLoaded += act;

        while (loadCount < 2)
        {
            yield return null;
        }

        BackgroundLoader.FieldLoaded -= act;

        GC.Collect();
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Counts the living units on each side and, if a side is wiped out, ends the battle by mode:
    /// dungeon, PVP, or the remaining modes (campaign and quest). Because PlayAttackResult and the
    /// other playback steps yield on this, the turn is held until the outcome has been handled.
    /// </summary>
    private IEnumerator CheckVictory()
    {
        bool alliesLose = true;
        int alliesDeadCount = 0;

        bool enemiesLose = true;
        int enemiesDeadCount = 0;

        for (int i = 0; i < allies.Length; i++)
        {
            if (!allies[i].IsDead)
            {
                alliesLose = false;
            }
            else
            {
                alliesDeadCount++;
            }
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            if (!enemies[i].IsDead)
            {
                enemiesLose = false;
            }
            else
            {
                enemiesDeadCount++;
            }
        }

        if (Communicator.IsDungeon)
        {
            if (alliesLose || enemiesLose)
            {
                if (BattleOver != null)
                {
                    BattleOver(enemiesLose);
                }

                if (enemiesLose)
                {
                    isStageClear = true;

                    // The emerald loot animation plays, and is waited for, only when (Wave - 1) is
                    // a multiple of five, using the same test as the anthem choice.
                    if ((DungeonController.Wave - 1) % 5 == 0)
                    {
                        LootAnimationController.Show(LootAnimationController.SPRITES.EMERALD1, centerBattlePosEnemy.position);

                        while (LootAnimationController.IsAnimating)
                        {
                            yield return null;
                        }
                    }

                    AzureSoundManager2D.SetBGMVolume(0.3f, true);
                    // WaveClearPhase is started rather than yielded, so the turn that called this
                    // goes on; its later steps see isStageClear and do nothing.
                    StartCoroutine(WaveClearPhase());
                }
                else if (alliesLose)
                {
                    AzureSoundManager2D.SetBGMVolume(0.3f, true);
                    // StopAllCoroutines halts every coroutine of this component, including the
                    // turn that is waiting here, but the current call still completes, so
                    // DungeonOver is raised in this same frame.
                    StopAll();
                    
                    if (DungeonOver != null)
                    {
                        DungeonOver();
                    }
                }
            }
        }
        else if (Communicator.IsPVP)
        {
            if (alliesLose || enemiesLose)
            {
                // Records +1 for a win and -1 for a loss, then plays the anthem, the banner and
                // the result animation in turn before leaving for the main menu.
                Data.SavePvpResult(alliesLose ? -1 : 1);
                Communicator.ShouldGoToPVP = true;

                AzureSoundManager2D.SetBGMVolume(0, 0.2f);
                AzureSoundManager2D.PlaySFX(alliesLose ? "SFX_LoseAnthem" : "SFX_VictoryAnthem");

                BattleMiddleTextAnimation.Play(alliesLose ? "ANNIHILATED" : "VICTORIOUS");

                while (BattleMiddleTextAnimation.IsPlaying)
                {
                    yield return null;
                }

                InGamePVPResultAnimation.Play(!alliesLose);

                while (InGamePVPResultAnimation.IsPlaying)
                {
                    yield return null;
                }
                
                StopAll();
                LoadingController.LoadLevel(ZenvonixConstants.SCENE_MAINMENU);
            }
        }
        else
        {
            if (alliesLose || enemiesLose)
            {
                // CreateBattleResult is called with playerWin as not alliesLose and no retreat.
                // The RESULT state then makes Update ignore input, and PlayWeatherEffect skips
                // while it is set.
                CreateBattleResult(!alliesLose, false);
                ChangeState(STATE.RESULT);

                if (enemiesLose)
                {
                    // lastKilled is set by the CharacterDied handler subscribed in Start, so loot
                    // is generated from the last unit that died.
                    lootController.GenerateLoot(lastKilled);

                    while (LootAnimationController.IsAnimating)
                    {
                        yield return null;
                    }
                }

                AzureSoundManager2D.SetBGMVolume(0, 0.2f);

                // The reward saved for the player's side decides whether the result screen appears
                // (quests show the full reward, campaigns resources and crown) or the game returns
                // straight to the world scene.
                BattleReward playerReward = Communicator.IsAttacking ? Data.LoadBattleRewardAttacker() : Data.LoadBattleRewardDefender();

                if (playerReward != null)
                {
                    StopAll();

                    BattleResultController resultController = FindObjectOfType<BattleResultController>();

                    if (Communicator.IsQuesting)
                    {
                        resultController.Show(!alliesLose, playerReward);
                    }
                    else if (Communicator.IsCampaign)
                    {
                        resultController.Show(!alliesLose, playerReward.ResourceReward, playerReward.Crown);
                    }

                    while (resultController.IsAnimating)
                    {
                        yield return null;
                    }
                }
                else
                {
                    LoadingController.LoadLevel(ZenvonixConstants.SCENE_WORLD);
                }
            }
            else
            {
                // A death with both sides still standing saves a snapshot flagged as a player
                // retreat. CreateBattleResult also switches input off; StartNoneState switches it
                // back on when the round returns to NONE.
                CreateBattleResult(false, true);
            }
        }
    }

    /// <summary>
    /// Listeners are told first, entry work runs next, and state is updated last, so the VIEW and
    /// VIEW_ENEMY checks compare with the old state. NONE restarts StartNoneState even when the
    /// state is already NONE. The targeting cases rebuild validTargets from selectedChar and
    /// targetCode, so both must be set beforehand.
    /// </summary>
    public void ChangeState(STATE newState)
    {
        OnStateChanged(newState);
        
        switch (newState)
        {
            case STATE.NONE:
                StartCoroutine(StartNoneState());
                break;
            case STATE.VIEW:
                // Entering VIEW from CONFIRM or from VIEW itself changes the state without panning
                // the camera or showing the reserve.
                if (state != newState && state != STATE.CONFIRM)
                {
                    StartCoroutine(StartViewState());
                }
                break;
            case STATE.VIEW_ENEMY:
                if (state != newState)
                {
                    StartCoroutine(StartViewEnemyState());
                }
                break;
            case STATE.TARGETING:
                UpdateValidAttackTargets(selectedChar);
                break;
            case STATE.TARGETING_SKILL:
                UpdateValidTargets(selectedChar, targetCode);
                break;
            case STATE.TARGETING_ITEM:
                // Item targeting passes no user, so the melee front-row limit in
                // UpdateValidTargets does not apply to items.
                UpdateValidTargets(null, targetCode);
                break;
        }

        state = newState;
    }

    /// <summary>
    /// Fixed reserve indexes 4 and 5. Health bars are hidden only for living units, but every
    /// reserve object is deactivated, the dead ones included.
    /// </summary>
    void HideAllyReserve()
    {
        for (int i = 4; i < 6; i++)
        {
            if (!allies[i].IsDead)
            {
                allies[i].HealthBar.InstantHide();
            }

            allies[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Only living reserve allies are reactivated, so dead ones stay hidden after HideAllyReserve.
    /// </summary>
    void ShowAllyReserve()
    {
        for (int i = 4; i < 6; i++)
        {
            if (!allies[i].IsDead)
            {
                allies[i].HealthBar.InstantShow();
                allies[i].gameObject.SetActive(true);
                allies[i].PlayIdleAnimation();
            }
        }
    }

    void BlinkAllies()
    {
        for (int i = 0; i < allies.Length; i++)
        {
            if (allies[i].IsExist && !allies[i].IsDead)
            {
                allies[i].BlinkWhite();
            }
        }
    }
    
    /// <summary>
    /// Unlike the ally version, enemy reserves are found by the range of their position, not by a
    /// fixed index.
    /// </summary>
    void HideEnemyReserve()
    {
        for (int i = 0; i < enemyPositions.Length; i++)
        {
            if (enemyPositions[i].range == BattlePosition.RANGE.RESERVE)
            {
                InGameCharacter character = enemyPositions[i].Character;

                if (!character.IsDead)
                {
                    character.HealthBar.InstantHide();
                }

                character.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Living enemy reserves are also teleported to their battle positions, so they appear in place
    /// even if they were moved while hidden.
    /// </summary>
    void ShowEnemyReserve()
    {
        for (int i = 0; i < enemyPositions.Length; i++)
        {
            if (enemyPositions[i].range == BattlePosition.RANGE.RESERVE)
            {
                InGameCharacter character = enemyPositions[i].Character;

                if (!character.IsDead)
                {
                    character.HealthBar.InstantShow();
                    character.gameObject.SetActive(true);
                    character.PlayIdleAnimation();
                    character.TeleportToBattlePosition();
                }
            }
        }
    }

    /// <summary>
    /// Filled by ChangeState on entering a targeting state, and read by IsTargetValid and by the
    /// release handling in Update.
    /// </summary>
    private List<InGameCharacter> validTargets;

    void UpdateValidAttackTargets(InGameCharacter attacker)
    {
        validTargets = attacker.GetValidAttackTarget();
    }
    /// <summary>
    /// skillIndex chooses the first or second skill of the character; targetCode is the target code
    /// of the first effect of the chosen skill or item.
    /// </summary>
    private int skillIndex;
    private int targetCode;

    /// <summary>
    /// Rebuilds validTargets and returns one marker position per valid target, shifted left by the
    /// x of the sprite's collider center; ChangeState ignores the returned list. Enemy codes scan
    /// the four field enemy positions, and a melee user only gets enemies in front range. Ally
    /// codes scan allies 0 to 3, self uses selectedChar, and any other code returns null with an
    /// empty list.
    /// </summary>
    List<Vector3> UpdateValidTargets(InGameCharacter user, int skillTarget)
    {
        validTargets = new List<InGameCharacter>();

        List<Vector3> result = null;

        switch (skillTarget)
        {
            case ZenvonixConstants.TARGET_ENEMY:
            case ZenvonixConstants.TARGET_ENEMIES:
            case ZenvonixConstants.TARGET_ENEMYROW:
            case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
            case ZenvonixConstants.TARGET_ENEMYCOLUMN:
                result = new List<Vector3>();

                for (int i = 0; i < 4; i++)
                {
                    InGameCharacter character = enemyPositions[i].Character;
                    
                    if (character.IsExist && !character.IsDead)
                    {
                        if (user != null && user.IsMelee && character.Range != ZenvonixConstants.RANGE_FRONT)
                        {
                            continue;
                        }
                        
                        Vector3 position = enemyPositions[i].transform.position;
                        position.x -= character.Sprite.boxCollider.center.x;

                        result.Add(position);
                        validTargets.Add(character);
                    }
                }
                
                break;
            case ZenvonixConstants.TARGET_ALLIES:
            case ZenvonixConstants.TARGET_ALLY:
                result = new List<Vector3>();

                for (int i = 0; i < 4; i++)
                {
                    if (allies[i].IsExist && !allies[i].IsDead)
                    {
                        Vector3 position = allyPositions[i].transform.position;
                        position.x -= allies[i].Sprite.boxCollider.center.x;

                        result.Add(position);
                        validTargets.Add(allies[i]);
                    }
                }

                break;
            case ZenvonixConstants.TARGET_SELF:
                result = new List<Vector3>(1);

                if (selectedChar.IsExist)
                {
                    Vector3 position = selectedChar.Position.transform.position;
                    position.x -= selectedChar.Sprite.boxCollider.center.x;

                    result.Add(position);
                    validTargets.Add(selectedChar);
                }

                break;
        }

        return result;
    }

    /// <summary>
    /// Uses the object's boolean conversion, so an unset or destroyed selection gives false instead
    /// of calling into it.
    /// </summary>
    public bool CanAttack()
    {
        if (selectedChar)
        {
            return selectedChar.CanAttack();
        }

        return false;
    }

    /// <summary>
    /// Reads a formation string of entries separated by "|", each written as
    /// characterID:equipmentID; for example "3:7|5:0" puts character 3 with equipment 7 in slot 0
    /// and character 5 with equipment 0 in slot 1, and clears BaseChar in the remaining slots. Each
    /// entry needs both parts, or int.Parse and the index into ids throw.
    /// </summary>
    private void ParseFormation(string formation, ref InGameCharacter[] units)
    {
        string[] entries = formation.Split("|".ToCharArray());

        for (int i = 0; i < units.Length; i++)
        {
            if (i < entries.Length)
            {
                string[] ids = entries[i].Split(":".ToCharArray());

                int characterID = int.Parse(ids[0]);
                int equipmentID = int.Parse(ids[1]);
                
                Character c = new Character(characterID, 5, 5, 5);

                InGameCharacter unit = units[i];

                unit.isDebugMode = false;
                unit.BaseChar = c;
                unit.equipmentID = equipmentID;
            }
            else
            {
                units[i].BaseChar = null;
                units[i].isDebugMode = false;
            }
        }
    }

    /// <summary>
    /// Awake calls this after DeployUnits, so the formation strings replace the characters already
    /// assigned while the placement DeployUnits did stays.
    /// </summary>
    public void DeployUnitsPVP()
    {
        ParseFormation(Communicator.PlayerTeam, ref allies);
        ParseFormation(Communicator.RivalTeam, ref enemies);
    }

    /// <summary>
    /// Copies the shared ally and enemy lists into slots by index; a slot beyond a list's count
    /// keeps whatever it held. In a dungeon, heroes load their saved equipment and other allies get
    /// 0; elsewhere equipment comes from the shared setup.
    /// </summary>
    public void DeployUnits()
    {
        if (Communicator.Allies != null)
        {
            for (int i = 0; i < Communicator.Allies.Count; i++)
            {
                InGameCharacter unit = allies[i];
                
                unit.isDebugMode = false;
                unit.BaseChar = Communicator.Allies[i];

                if (unit.BaseChar != null)
                {
                    if (Communicator.IsDungeon)
                    {
                        bool isHero = unit.BaseChar.IsHero;
                        unit.equipmentID = isHero ? Data.LoadHeroEquipment(unit.BaseChar.ID) : 0;
                    }
                    else
                    {
                        unit.equipmentID = Communicator.GetEquipmentAlly(unit.BaseChar.ID);
                    }
                }
            }
        }

        if (Communicator.Enemies != null)
        {
            for (int i = 0; i < Communicator.Enemies.Count; i++)
            {
                InGameCharacter unit = enemies[i];
                
                unit.isDebugMode = false;
                unit.BaseChar = Communicator.Enemies[i];
                
                if (unit.BaseChar != null)
                {
                    unit.equipmentID = Communicator.GetEquipmentEnemy(unit.BaseChar.ID);
                }
            }
        }

        if (!Data.IsFinishedTutorial()) // tutorial
        {
            ApplyHandicap(new IngameHandicap(0.01f, 1f, 1, 5, -50, 1, 1));
        }
        else
        {
            // The stage index is raised to at least 1 before it indexes the handicap table, so a
            // last stage of 0 or below uses entry 1; only campaigns apply it.
            int lastStage = Data.GetLastStage();

            if (lastStage < 1)
            {
                lastStage = 1;
            }

            if (Communicator.IsCampaign)
            {
                ApplyHandicap(ZenvonixConstants.HANDICAPS[lastStage]);
            }
        }

        // Both arrays are walked with allies.Length, so the enemy array and both position arrays
        // must be at least as long. Each side receives its own array first and the other side's
        // second.
        for (int i = 0; i < allies.Length; i++)
        {
            allies[i].SetBattlePositionAndTeleport(allyPositions[i]);
            enemies[i].SetBattlePositionAndTeleport(enemyPositions[i]);

            allies[i].SetAlliesAndEnemies(ref allies, ref enemies);
            enemies[i].SetAlliesAndEnemies(ref enemies, ref allies);
        }

        if (UnitsChanged != null)
        {
            UnitsChanged();
        }
    }
    
    /// <summary>
    /// Replaces the enemies for the next wave, then randomizes the field; the listeners get the
    /// negation of what the field randomizer returned.
    /// </summary>
    void RandomizeDungeon()
    {
        DeployDungeonEnemies(DungeonController.GetEnemies());
        bool isChanged = DungeonController.RandomizeField();

        if (BattlefieldChanged != null)
        {
            BattlefieldChanged(!isChanged);
        }
    }

    /// <summary>
    /// Assigns the wave's characters and handicaps to enemy slots in list order, with no equipment.
    /// AdjustEnemyPos moves slot 0 before the units are teleported, so the new spot is the one they
    /// are sent to.
    /// </summary>
    public void DeployDungeonEnemies(List<KeyValuePair<Character, IngameHandicap>> dungeon)
    {
        int i = 0;

        foreach (KeyValuePair<Character, IngameHandicap> pair in dungeon)
        {
            InGameCharacter unit = this.enemies[i];
            
            unit.isDebugMode = false;
            unit.BaseChar = pair.Key;
            unit.ApplyHandicap(pair.Value);
            unit.equipmentID = 0;

            unit.InitCharacter();
            
            i++;
        }
        
        AdjustEnemyPos();

        for (int j = 0; j < enemies.Length; j++)
        {
            enemies[j].SetBattlePositionAndTeleport(enemyPositions[j]);
            
            allies[j].SetAlliesAndEnemies(ref allies, ref enemies);
            enemies[j].SetAlliesAndEnemies(ref enemies, ref allies);
        }

        if (UnitsChanged != null)
        {
            UnitsChanged();
        }
    }

    public void ApplyHandicap(IngameHandicap handicap)
    {
        for (int i = 0; i < enemies.Length; i++)
        {
            InGameCharacter character = enemies[i];

            character.ApplyHandicap(handicap);
        }
    }
    
    public void EndOrganize()
    {
        StartCoroutine(AdjustOrganize());
    }

    /// <summary>
    /// Rebuilds both unit arrays from what stands in each position, looping over
    /// allyPositions.Length for both sides.
    /// </summary>
    public void UpdateAlliesAndEnemiesOrder()
    {
        for (int i = 0; i < allyPositions.Length; i++)
        {
            allies[i] = allyPositions[i].Character;
            enemies[i] = enemyPositions[i].Character;
        }
    }

    /// <summary>
    /// Resyncs the arrays, then for each field slot 0 to 3 holding a dead unit, searches i+2, i+4
    /// and so on for a living one and swaps the two. For example, with slot 1 dead it tries 3, then
    /// 5; if 3 is alive, that unit moves to 1, and slot 3 is then checked again when i reaches 3.
    /// The dead unit teleports at once, while the living one's move is returned as an unstarted
    /// routine.
    /// </summary>
    public List<IEnumerator> ReorganizeAll()
    {
        UpdateAlliesAndEnemiesOrder();

        List<IEnumerator> result = new List<IEnumerator>();

        for (int i = 0, length = 4; i < length; i++)
        {
            if (allies[i].IsDead)
            {
                for (int j = i + 2; j < allies.Length; j += 2)
                {
                    if (!allies[j].IsDead)
                    {
                        InGameCharacter temp = allies[i];
                        allies[i] = allies[j];
                        allies[j] = temp;

                        allies[i].Position = allyPositions[i];
                        allies[j].Position = allyPositions[j];
                        
                        if (i < 4)
                        {
                            result.Add(allies[i].Reposition());
                        }
                        else
                        {
                            allies[i].TeleportToBattlePosition();
                        }
                        
                        allies[j].TeleportToBattlePosition();
                        break;
                    }
                }
            }

            if (enemies[i].IsDead)
            {
                for (int j = i + 2; j < enemyPositions.Length; j += 2)
                {
                    if (!enemies[j].IsDead)
                    {
                        InGameCharacter temp = enemies[i];
                        enemies[i] = enemies[j];
                        enemies[j] = temp;

                        enemies[i].Position = enemyPositions[i];
                        enemies[j].Position = enemyPositions[j];
                        
                        if (i < 4)
                        {
                            result.Add(enemies[i].Reposition());
                        }
                        else
                        {
                            enemies[i].TeleportToBattlePosition();
                        }
                        
                        enemies[j].TeleportToBattlePosition();
                        break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Ally-only version of the same swap search, used at the end of organizing. It starts each
    /// move coroutine at once without waiting and does not resync from positions, relying on
    /// UpdateUnitList having run after every drop.
    /// </summary>
    public void ReorganizeAllies()
    {
        for (int i = 0, length = 4; i < length; i++)
        {
            if (allies[i].IsDead)
            {
                for (int j = i + 2; j < allies.Length; j += 2)
                {
                    if (!allies[j].IsDead)
                    {
                        InGameCharacter temp = allies[i];
                        allies[i] = allies[j];
                        allies[j] = temp;

                        allies[i].Position = allyPositions[i];
                        allies[j].Position = allyPositions[j];
                        
                        if (i < 4)
                        {
                            StartCoroutine(allies[i].Reposition());
                        }
                        else
                        {
                            allies[i].TeleportToBattlePosition();
                        }
                        
                        allies[j].TeleportToBattlePosition();
                        break;
                    }
                }
            }
        }
    }

    public void UpdateUnitList()
    {
        for (int i = 0; i < allies.Length; i++)
        {
            allies[i] = allyPositions[i].Character;
        }
    }

    /// <summary>
    /// Set in Awake, so the last controller to wake becomes Instance.
    /// </summary>
    static InGameInputController instance;

    /// <summary>
    /// Runs before Start. It builds the layer masks, finds the scene controllers and deploys units,
    /// so they are configured before Start positions them. PVP then replaces both teams from
    /// formation strings, and a dungeon replaces the enemies with a randomized wave.
    /// </summary>
    void Awake()
    {
        instance = this;

        lastMousePos = Vector3.zero;

        layerCharacter = LayerMask.NameToLayer("Character");
        layerEnemy = LayerMask.NameToLayer("Enemy");
        layerGUIMask = 1 << LayerMask.NameToLayer("GUI");
        layerMask = (1 << layerCharacter) | (1 << layerEnemy);
        layerPositionMask = 1 << LayerMask.NameToLayer("BattlePosition");

        battleAnimation = FindObjectOfType<BattleAnimationController>();
        effectController = FindObjectOfType<InGameEffectsModule>();
        textController = FindObjectOfType<PopUpTextController>();

        allPositions = FindObjectsOfType<BattlePosition>();

        lootController = FindObjectOfType<LootController>();

        DeployUnits();

        if (Communicator.IsPVP)
        {
            DeployUnitsPVP();
        }
        else if (Communicator.IsDungeon)
        {
            RandomizeDungeon();
        }
    }

    private LootController lootController;
    private InGameCharacter lastKilled;
    private bool isStageClear = false;

    /// <summary>
    /// A single existing enemy moves slot 0 to the center. Otherwise slot 0 takes x from slot 1, y
    /// from slot 2 and z from itself, which also undoes a centering left from an earlier
    /// single-enemy wave.
    /// </summary>
    private void AdjustEnemyPos()
    {
        int enemyCount = 0;

        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].IsExist)
            {
                enemyCount++;
            }
        }

        if (enemyCount == 1)
        {
            enemyPositions[0].transform.position = centerBattlePosEnemy.position;
        }
        else
        {
            Vector3 pos2 = enemyPositions[1].transform.position;
            pos2.y = enemyPositions[2].transform.position.y;
            pos2.z = enemyPositions[0].transform.position.z;
            enemyPositions[0].transform.position = pos2;
        }
    }
    
    /// <summary>
    /// The handler is subscribed to a static event in Start; removing it here keeps the event from
    /// holding the destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        BattleAnimationController.CharacterDied -= HandleCharacterDied;
    }

    private string lastBGM;

    /// <summary>
    /// Runs as a coroutine. It sets the item limit and music, widens the camera borders, centers
    /// lone units in quests, places units, waits for loading and the opening banner, sets up the
    /// reduction and weather panel and the opponent logic, then opens the first turn.
    /// </summary>
    IEnumerator Start()
    {
        if (Communicator.IsDungeon)
        {
            itemUsage = ZenvonixConstants.ITEM_USAGE_MAX_DUNGEON;
        }
        else if (Communicator.IsPVP)
        {
            itemUsage = ZenvonixConstants.ITEM_USAGE_MAX_PVP;
        }
        else
        {
            itemUsage = ZenvonixConstants.ITEM_USAGE_MAX_SKIRMISH;
        }

        // lastBGM starts as the base theme whichever track is played below, and WaveClearPhase
        // compares its choice with it.
        lastBGM = "Zenvonix - Battle Theme";

        if (Communicator.IsPVP)
        {
            AzureSoundManager2D.PlayBGM("Zenvonix - Battle Theme 4");
        }
        else
        {
            AzureSoundManager2D.PlayBGM(Communicator.FortressType == FORTRESS_TYPE.CAPITAL ? "Zenvonix - Battle Theme 3" : "Zenvonix - Battle Theme");
        }

        AzureSoundManager2D.SetBGMVolume(1, 1);

        // Input stays off until the first StartNoneState completes, or until the tutorial or the
        // opponent's opening turn leads there.
        isInputEnabled = false;

        // Modifying Boundary based on current screen
        float width = Screen.width / (float)Screen.height * mainCamera.orthographicSize;

        cameraLeftBorder.position += new Vector3(width, 0, 0);
        cameraRightBorder.position -= new Vector3(width, 0, 0);

        if (Communicator.IsQuesting)
        {
            int allyCount = 0;
            
            for (int i = 0; i < allies.Length; i++)
            {
                if (allies[i].IsExist)
                {
                    allyCount++;
                }
            }

            if (allyCount == 1)
            {
                allyPositions[0].transform.position = centerBattlePosAlly.position;
            }

            int enemyCount = 0;

            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].IsExist)
                {
                    enemyCount++;
                }
            }

            if (enemyCount == 1)
            {
                enemyPositions[0].transform.position = centerBattlePosEnemy.position;
            }
        }

        // Runs again after Awake's deployment, so the quest centering above takes effect before
        // the opponent logic is created from these positions.
        for (int i = 0; i < allies.Length; i++)
        {
            allies[i].SetBattlePositionAndTeleport(allyPositions[i]);
            enemies[i].SetBattlePositionAndTeleport(enemyPositions[i]);

            allies[i].SetAlliesAndEnemies(ref allies, ref enemies);
            enemies[i].SetAlliesAndEnemies(ref enemies, ref allies);
        }

        isWaiting = true;
        
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        HideAllyReserve();
        HideEnemyReserve();

        BattleMiddleTextAnimation.Play(Communicator.IsDungeon ? "wAVE 1" : "BATTLE START");

        while (BattleMiddleTextAnimation.IsPlaying)
        {
            // The banner is polled every 0.2 seconds instead of every frame.
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(1f);

        isWaiting = false;

        bool isReduction = false;
        bool isWeathered = false;
        
        // The reduction indicator is only for the defender: when attacking, the label's parent
        // object is hidden, and when defending the icon shows only for a fortress level above 0,
        // with the label set to the table value followed by "%".
        if (Communicator.IsAttacking)
        {
            isReduction = false;
            reductionLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            if (Communicator.FortressLevel > 0)
            {
                isReduction = true;
                reductionIcon.gameObject.SetActive(true);
                reductionLabel.text = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel] + "%";
            }
            else
            {
                isReduction = false;
                reductionIcon.gameObject.SetActive(false);
            }
        }

        if (Communicator.CurrentWeather > 0 && Communicator.CurrentWeather == Communicator.CurrentRegion)
        {
            weatherIcon.gameObject.SetActive(true);
            weatherIcon.spriteName = "weather_" + Communicator.CurrentWeather;
            isWeathered = true;
        }
        else
        {
            weatherIcon.gameObject.SetActive(false);
            isWeathered = false;
        }

        // The panel appears if either indicator is active, and the layout is reapplied so the
        // visible icons are arranged again.
        reductionPanel.gameObject.SetActive(isReduction || isWeathered);

        if (isReduction || isWeathered)
        {
            layouter.ApplyLayout();
        }

        AI = new ZenvonixBattleAI(enemyPositions, allyPositions);

        isAttacking = Communicator.IsAttacking;

        BattleAnimationController.CharacterDied += HandleCharacterDied;

        // Once the tutorial is finished, an attacker starts with input after NONE, while a
        // defender waits 1.5 seconds and the opponent moves first. In the tutorial the state goes
        // to NONE and the tutorial controller takes over.
        if (Data.IsFinishedTutorial())
        {
            if (isAttacking)
            {
                ChangeState(STATE.NONE);
            }
            else
            {
                yield return new WaitForSeconds(1.5f);
                StartCoroutine(AITurnAttack());
            }
        }
        else
        {
            ChangeState(STATE.NONE);
            TutorialController.Begin();
        }
    }

    /// <summary>
    /// Remembers the last unit reported dead; CheckVictory generates loot from it when the enemies
    /// are wiped out.
    /// </summary>
    void HandleCharacterDied(InGameCharacter c)
    {
        lastKilled = c;
    }
    
    /// <summary>
    /// Stops every coroutine of this component, including any turn in progress, and freezes
    /// animations of units that exist and are alive. ResumeAll only resumes those animations and
    /// restarts no coroutine.
    /// </summary>
    public void StopAll()
    {
        StopAllCoroutines();
        
        for (int i = 0; i < allies.Length; i++)
        {
            if (allies[i].IsExist && !allies[i].IsDead)
            {
                allies[i].StopAllAnimation();
            }
        }
        
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].IsExist && !enemies[i].IsDead)
            {
                enemies[i].StopAllAnimation();
            }
        }
    }
    
    public void ResumeAll()
    {
        for (int i = 0; i < allies.Length; i++)
        {
            if (allies[i].IsExist && !allies[i].IsDead)
            {
                allies[i].ResumeAnimation();
            }
        }
        
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].IsExist && !enemies[i].IsDead)
            {
                enemies[i].ResumeAnimation();
            }
        }
    }
    
    /// <summary>
    /// Order matters: skillIndex must be set before SelectedSkill, whose setter looks up the level
    /// with it, and targetCode must be set before ChangeState rebuilds the valid targets.
    /// </summary>
    public void EnterTargetingSkill(SkillData skill, int skillIndex)
    {
        this.skillIndex = skillIndex;
        SelectedSkill = skill;
        targetCode = selectedSkill.Effects[0][0].Target;

        ChangeState(STATE.TARGETING_SKILL);
    }
    
    /// <summary>
    /// Saves the current state so that CancelItem can return to it; targetCode comes from the first
    /// effect of the item.
    /// </summary>
    public void EnterTargetingItem(ItemData item)
    {
        SelectedItem = item;
        targetCode = item.Effect[0].Target;
        lastState = state;

        ChangeState(STATE.TARGETING_ITEM);
    }
    
    public void CancelItem()
    {
        ChangeState(lastState);
    }

    public Coroutine UseItemRoutine()
    {
        return StartCoroutine(UseItemPlayer());
    }
    
    /// <summary>
    /// An item without effects does nothing. Otherwise the owned count is reduced but held at zero,
    /// the per-battle usage is reduced, and the item is played while in USING_ITEM. Using an item
    /// starts no opponent turn: the state returns to NONE and input is switched back on.
    /// </summary>
    IEnumerator UseItemPlayer()
    {
        if (selectedItem.Effect == null)
        {
            yield break;
        }
        
        isInputEnabled = false;
        
        if (Communicator.Items.ContainsKey(selectedItem.ID))
        {
            Communicator.Items[selectedItem.ID]--;
            
            if (Communicator.Items[selectedItem.ID] < 0)
            {
                Communicator.Items[selectedItem.ID] = 0;
            }
        }
        
        ItemUsage--;
        
        ChangeState(STATE.USING_ITEM);
        
        yield return StartCoroutine(UseItem(selectedItem));

        ChangeState(STATE.NONE);

        // Only a campaign or quest battle keeps a snapshot for the world map; the dungeon and PVP
        // save none (the world would take it for a retreat from its own battle).
        if (Communicator.IsCampaign || Communicator.IsQuesting)
        {
            CreateBattleResult(false, true);
        }
        
        isInputEnabled = true;
    }

    /// <summary>
    /// ResolveItemEffects changes the stats before any animation plays. The module's duration is
    /// halved and waited twice, before and after the popups; for example a 2-second effect gives
    /// two 1-second waits. Popups and bar updates are skipped for dead targets.
    /// </summary>
    IEnumerator UseItem(ItemData item)
    {
        SkillResult result = new SkillResult();
        result.Targets = ResolveItemEffects(item.Effect, ref result);
        
        battleAnimation.ShowSkillName(item.Name);
        battleAnimation.ShowTargetsHealthbar(result.Targets);

        float dur = effectController.PlayModule(item.EffectName, result.Targets, false) * 0.5f;
        
        AzureSoundManager2D.PlaySFX("SFX_PotionUsed");
        
        yield return new WaitForSeconds(dur);

        for (int i = 0; i < result.Targets.Length; i++)
        {
            if (!result.Targets[i].IsDead)
            {
                textController.ShowText(i, result.Texts[i], result.Targets[i], result.IsAffectedBySkill);
                
                result.Targets[i].UpdateHealth();
                result.Targets[i].UpdateAP();
            }
        }

        yield return new WaitForSeconds(dur);
        yield return battleAnimation.HideSkillName();
    }
    
    /// <summary>
    /// The target shape is read from the first effect, then every effect is applied to each living
    /// target. Single-target codes need selectedTarget, or null is returned and result is left as
    /// it was. Group codes take slots 0 to 3. Texts start as null, and appending to a null string
    /// in C# treats it as empty, so the first line needs no setup.
    /// </summary>
    InGameCharacter[] ResolveItemEffects(EffectData[] effects, ref SkillResult result)
    {
        InGameCharacter[] targets = null;
        string[] texts = null;
        bool[] isAffected = null;
        
        switch (effects[0].Target)
        {
            case ZenvonixConstants.TARGET_SELF:
            case ZenvonixConstants.TARGET_ENEMY:
            case ZenvonixConstants.TARGET_ALLY:
                        
                if (selectedTarget)
                {
                    targets = new InGameCharacter[1];
                    texts = new string[1];

                    targets[0] = selectedTarget;

                    isAffected = new bool[1];
                }
                break;
            case ZenvonixConstants.TARGET_ALLIES:
                targets = new InGameCharacter[4];
                isAffected = new bool[4];
                texts = new string[4];
                
                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i] = allies[i];
                }
                break;
            case ZenvonixConstants.TARGET_ENEMIES:
                targets = new InGameCharacter[4];
                isAffected = new bool[4];
                texts = new string[4];
                
                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i] = enemies[i];
                }
                break;
            // Code 5 hits one row: the selected enemy's slot and the slot two places behind it.
            // For example, slot 3 gives row 1, which targets enemies 1 and 3.
            case ZenvonixConstants.TARGET_ENEMYROW:
                targets = new InGameCharacter[2];
                isAffected = new bool[2];
                texts = new string[2];

                int row = -1;

                for (int i = 0; i < 4; i++)
                {
                    if (enemies[i] == selectedTarget)
                    {
                        row = i;
                        break;
                    }
                }

                // If the selected target is not among the first four enemies, row stays -1; C#
                // gives -1 % 2 == -1, so the else branch picks row 1.
                if (row % 2 == 0)
                {
                    row = 0;
                }
                else
                {
                    row = 1;
                }

                targets[0] = enemies[row];
                targets[1] = enemies[row + 2];
                break;
            case ZenvonixConstants.TARGET_ENEMYCOLUMN:
                Debug.LogWarning("NOT IMPLEMENTED");
                break;
        }

        if (targets != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                switch (effects[i].ID)
                {
                    case ZenvonixConstants.EFFECT_HP:
                        for (int j = 0; j < targets.Length; j++)
                        {
                            if (targets[j].IsDead)
                            {
                                continue;
                            }

                            targets[j].RecoverHealth((int)effects[i].Value);
                            texts[j] += ZenvonixConstants.COLOR_GREEN + "HP " + effects[i].Value + "\n";
                            isAffected[j] = true;
                        }
                        break;
                    case ZenvonixConstants.EFFECT_AP:
                        for (int j = 0; j < targets.Length; j++)
                        {
                            if (targets[j].IsDead)
                            {
                                continue;
                            }

                            targets[j].RecoverAP((int)effects[i].Value);
                            texts[j] += ZenvonixConstants.COLOR_BLUE + "AP " + effects[i].Value + "\n";
                            isAffected[j] = true;
                        }
                        break;
                    case ZenvonixConstants.EFFECT_CURE:
                        for (int j = 0; j < targets.Length; j++)
                        {
                            if (targets[j].IsDead)
                            {
                                continue;
                            }

                            int value = (int)effects[i].Value;
                            
                            // The value 999 calls CureAll; any other value is passed to Cure.
                            // Either way the unit gets a "Cured" line and is marked affected.
                            if (value == 999)
                            {
                                targets[j].CureAll();
                            }
                            else
                            {
                                targets[j].Cure(value);
                            }

                            texts[j] += "Cured\n";
                            isAffected[j] = true;
                        }
                        break;
                }
            }
            
            result.Texts = texts;
            result.IsAffectedBySkill = isAffected;
        }
        
        return targets;
    }

    /// <summary>
    /// Does nothing when no character is selected; otherwise the unit steps back to its position
    /// and CharacterChanged is raised with null.
    /// </summary>
    public void UnselectCharacter()
    {
        if (selectedChar != null)
        {
            isCharacterHit = false;

            selectedChar.BackToBattlePosition();
            SelectedCharacter = null;
        }
    }

    /// <summary>
    /// Starts a round with no action and the skip flag, so every living ally gains one AP before
    /// poison, the opponent's turn and regeneration run.
    /// </summary>
    public void Skip()
    {
        UnselectCharacter();

        AttackResult result = null;

        StartCoroutine(PlayerTurnAttack(result, true));
    }

    /// <summary>
    /// Skipped after a stage clear. Outside PVP, and if item use is allowed, the opponent may use
    /// an item first, which overwrites selectedTarget. A null result from Act gives every living
    /// enemy one AP; otherwise the attack, skill or organize result is played. Living enemies then
    /// progress their buffs.
    /// </summary>
    public IEnumerator AITurn()
    {
        if (isStageClear)
        {
            yield break;
        }

        if (Communicator.AICanUseItem && !Communicator.IsPVP)
        {
            KeyValuePair<InGameCharacter, ItemData> usedItem = AI.UseItem();

            if (usedItem.Key != null)
            {
                selectedTarget = usedItem.Key;
                yield return StartCoroutine(UseItem(usedItem.Value));
            }
        }

        ZenvonixBattleAIResult ai = AI.Act();

        if (ai == null)
        {
            yield return StartCoroutine(RegenerateAP(false));
        }
        else if (ai.attackResult != null)
        {
            yield return StartCoroutine(PlayAttackResult(ai.attackResult));
        }
        else if (ai.skillResult != null)
        {
            yield return StartCoroutine(PlaySkillResult(ai.skillResult));
        }
        else if (ai.organizeResult != null)
        {
            // The arrays are resynced from the positions before the organize animation, so they
            // match the layout the opponent acted on.
            UpdateAlliesAndEnemiesOrder();
            yield return StartCoroutine(PlayReorganize(ai.organizeResult));
        }
        
        for (int i = 0; i < enemies.Length; i++)
        {
            if (!enemies[i].IsDead)
            {
                enemies[i].ProgressBuff();
            }
        }
    }

    /// <summary>
    /// Saves rewards and a result snapshot from the attacker's point of view. The first side is always
    /// the attacking one, so in defence the win flag is flipped. Retreat is credited to whichever side
    /// the player is on.
    /// </summary>
    public void CreateBattleResult(bool playerWin, bool playerRetreat)
    {
        // Input is switched off here; when the battle goes on afterwards, StartNoneState switches
        // it back on.
        isInputEnabled = false;

        InGameCharacter[] attackers = Communicator.IsAttacking ? allies : enemies;
        InGameCharacter[] defenders = Communicator.IsAttacking ? enemies : allies;
        // For example, a defending player who wins gives attackers = enemies, defenders = allies
        // and isAttackerWin = false.
        bool isAttackerWin = Communicator.IsAttacking ? playerWin : !playerWin;

        BattleReward attackerReward = null;
        BattleReward defenderReward = null;

        if (Communicator.IsQuesting)
        {
            if (isAttackerWin)
            {
                // A quest level above -1 reads the quest's fixed reward table; otherwise a reward
                // is generated from the enemy list. A quest defeat saves no reward.
                if (Communicator.QuestLevel > -1)
                {
                    attackerReward =
                        ZenvonixData.QuestDictionary[Communicator.QuestID].Reward[Communicator.QuestLevel];
                }
                else
                {
                    attackerReward = QuestRewardCalculator.GenerateReward(Communicator.Enemies);
                }
            }
        }
        else if (Communicator.IsCampaign)
        {
            attackerReward = BattleRewardCalculator.CalculateRewards(attackers, defenders, isAttackerWin, playerRetreat);
            defenderReward = BattleRewardCalculator.CalculateRewards(defenders, attackers, !isAttackerWin, playerRetreat);
        }
        
        Data.SaveBattleRewards(attackerReward, defenderReward);

        List<Character> attackerSurvivors = new List<Character>(6);
        List<Character> attackerKilledHeroes = new List<Character>();

        // Exactly six slots are read from each side, so both arrays need at least six entries. A
        // surviving slot keeps its character and a dead slot is null; killed heroes are collected
        // only from slots that exist.
        for (int i = 0; i < 6; i++)
        {
            attackerSurvivors.Add(null);

            if (!attackers[i].IsDead)
            {
                attackerSurvivors[i] = attackers[i].BaseChar;
            }
            else if (attackers[i].IsExist && attackers[i].BaseChar.IsHero)
            {
                attackerKilledHeroes.Add(attackers[i].BaseChar);
            }
        }

        List<Character> defenderSurvivors = new List<Character>(6);
        List<Character> defenderKilledHeroes = new List<Character>();

        for (int i = 0; i < 6; i++)
        {
            defenderSurvivors.Add(null);

            if (!defenders[i].IsDead)
            {
                defenderSurvivors[i] = defenders[i].BaseChar;
            }
            else if (defenders[i].IsExist && defenders[i].BaseChar.IsHero)
            {
                defenderKilledHeroes.Add(defenders[i].BaseChar);
            }
        }

        int fortressIndex = Communicator.FortressIndex;

        // The two retreat arguments carry playerRetreat in the first when the player defends and
        // in the second when the player attacks; the other is always false.
        BattleResult result = new BattleResult(isAttackerWin, attackerSurvivors, defenderSurvivors, attackerKilledHeroes, defenderKilledHeroes, fortressIndex,
            Communicator.FortressIndexAttacker, Communicator.IsAttacking ? false : playerRetreat, Communicator.IsAttacking ? playerRetreat : false,
            Communicator.Items);
        Data.SaveBattleResult(result);

        Communicator.SaveData();
    }

    /// <summary>
    /// lastHitCharacter is the living unit under the press; the release must hit the same unit for
    /// the tap to count. lastBattlePosition is where a unit being dragged in ORGANIZE returns if
    /// the drop fails.
    /// </summary>
    private InGameCharacter lastHitCharacter;
    private BattlePosition lastBattlePosition;

    /// <summary>
    /// Per-frame gesture handling, gated by isWaiting, isInputEnabled and the accepted states. A
    /// press records the position and the unit under it, a drag moves the held unit in ORGANIZE,
    /// and a release resolves a swipe, a tap or a drop.
    /// </summary>
    void Update()
    {
        if (isWaiting)
        {
            return;
        }

        if (!isInputEnabled)
        {
            return;
        }

        if (state != STATE.NONE && state != STATE.ACTION && state != STATE.VIEW && state != STATE.VIEW_ENEMY && state != STATE.TARGETING
            && state != STATE.TARGETING_SKILL && state != STATE.INVENTORY && state != STATE.TARGETING_ITEM
            && state != STATE.OD && state != STATE.ORGANIZE)
        {
            return;
        }

        Vector3 tapPosition = InputHelper.TapPosition;
        
        if (InputHelper.IsTapping)
        {
            isPreviouslyEnabled = true;

            lastMousePos = tapPosition;

            // The GUI test is kept in tapHitGUI; if it hits, the press is still marked as accepted
            // so the release can clean up, but no unit is picked.
            tapHitGUI = Physics.Raycast(GUICamera.ScreenPointToRay(tapPosition), raycastRange, layerGUIMask);

            if (tapHitGUI)
            {
                return;
            }

            switch (state)
            {
                case STATE.ORGANIZE:
                    RaycastHit hitInfo;

                    // In ORGANIZE only the ally layer is tested, and the unit's current position
                    // is saved so a failed drop can put it back.
                    if (Physics.Raycast(mainCamera.ScreenPointToRay(tapPosition), out hitInfo, raycastRange, (1 << layerCharacter)))
                    {
                        isCharacterHit = true;

                        SelectedCharacter = hitInfo.collider.gameObject.GetComponent<InGameCharacter>();
                        lastBattlePosition = selectedChar.Position;
                    }
                    else
                    {
                        isCharacterHit = false;
                    }
                    break;
                case STATE.TARGETING:
                case STATE.VIEW:
                case STATE.VIEW_ENEMY:
                case STATE.TARGETING_SKILL:
                case STATE.TARGETING_ITEM:
                case STATE.NONE:
                case STATE.ACTION:
                    lastHitCharacter = null;
                    RaycastHit hitInfo2;

                    if (Physics.Raycast(mainCamera.ScreenPointToRay(tapPosition), out hitInfo2, raycastRange, layerMask))
                    {
                        InGameCharacter c = hitInfo2.collider.gameObject.GetComponent<InGameCharacter>();

                        // Dead units are ignored at press time, so a later release over them
                        // cannot match lastHitCharacter.
                        if (!c.IsDead)
                            lastHitCharacter = hitInfo2.collider.gameObject.GetComponent<InGameCharacter>();
                    }
                    break;
                case STATE.OD:
                    break;
            }
        }
        else if (InputHelper.IsDragging && isPreviouslyEnabled)
        {
            if (isCharacterHit && state == STATE.ORGANIZE)
            {
                // The finger's screen point is passed to ScreenToWorldPoint with z -12 as the
                // depth for the held unit.
                Vector3 p = new Vector3(tapPosition.x, tapPosition.y, -12);
                selectedChar.transform.position = mainCamera.ScreenToWorldPoint(p);
            }
        }
        else if (InputHelper.IsReleasing && isPreviouslyEnabled)
        {
            isPreviouslyEnabled = false;
            
            bool releaseHitGUI = Physics.Raycast(GUICamera.ScreenPointToRay(tapPosition), raycastRange, layerGUIMask);

            // A gesture that starts or ends over the GUI is dropped; in ORGANIZE a held unit snaps
            // back to its saved position.
            if (tapHitGUI || releaseHitGUI)
            {
                if (state == STATE.ORGANIZE)
                {
                    if (isCharacterHit)
                    {
                        selectedChar.transform.position = lastBattlePosition.transform.position;
                        AzureSoundManager2D.PlaySFX("SFX_Assign");
                    }

                    SelectedCharacter = null;
                    isCharacterHit = false;
                }

                return;
            }
            
            switch (state)
            {
                case STATE.ORGANIZE:
                    if (isCharacterHit)
                    {
                        RaycastHit hitInfo;
                        
                        // A drop on a battle position swaps the unit there and resyncs the ally
                        // array; a drop anywhere else returns it to its saved position.
                        if (Physics.Raycast(mainCamera.ScreenPointToRay(tapPosition), out hitInfo, raycastRange, layerPositionMask))
                        {
                            BattlePosition position = hitInfo.collider.gameObject.GetComponent<BattlePosition>();

                            selectedChar.SwapPosition(position, true);
                            UpdateUnitList();

                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                        }
                        else
                        {
                            selectedChar.transform.position = lastBattlePosition.transform.position;
                        }
                    }

                    SelectedCharacter = null;
                    isCharacterHit = false;
                    break;
                case STATE.NONE:
                case STATE.ACTION:
                case STATE.INVENTORY:
                case STATE.TARGETING:
                case STATE.VIEW:
                case STATE.VIEW_ENEMY:
                case STATE.TARGETING_SKILL:
                case STATE.TARGETING_ITEM:
                    float deltaX = tapPosition.x - lastMousePos.x;
                    // A swipe is a horizontal move of at least a quarter of the screen width, for
                    // example 270 pixels on a 1080-pixel-wide screen; shorter releases are handled
                    // as taps.
                    bool swipe = Mathf.Abs(deltaX) >= (Screen.width * 0.25f);
                    
                    if (swipe)
                    {
                        // Swiping is disabled in quests and PVP. A right swipe leads from
                        // VIEW_ENEMY back to NONE and from anything else to VIEW; a left swipe
                        // leads from VIEW back to NONE and from anything else to VIEW_ENEMY.
                        if (!Communicator.IsQuesting && !Communicator.IsPVP)
                        {
                            if (selectedChar)
                            {
                                selectedChar.BackToBattlePosition();
                            }

                            SelectedCharacter = null;
                            SelectedTarget = null;

                            if (deltaX > 0)
                            {
                                ChangeState(state == InGameInputController.STATE.VIEW_ENEMY ? InGameInputController.STATE.NONE : InGameInputController.STATE.VIEW);
                            }
                            else
                            {
                                ChangeState(state == InGameInputController.STATE.VIEW ? InGameInputController.STATE.NONE : InGameInputController.STATE.VIEW_ENEMY);
                            }
                            
                            AzureSoundManager2D.PlaySFX("SFX_Swipe");
                        }
                    }
                    else
                    {
                        RaycastHit hitInfo;

                        if (Physics.Raycast(mainCamera.ScreenPointToRay(tapPosition), out hitInfo, raycastRange, layerMask))
                        {
                            // The release must land on the same unit as the press; otherwise the
                            // gesture is dropped without any action.
                            if (hitInfo.collider.gameObject.GetComponent<InGameCharacter>() != lastHitCharacter)
                            {
                                lastHitCharacter = null;
                                return;
                            }
                        
                            if (lastHitCharacter.gameObject.layer == layerCharacter)
                            {
                                if (state == STATE.TARGETING_SKILL)
                                {
                                    if (validTargets.Contains(lastHitCharacter))
                                    {
                                        selectedTarget = lastHitCharacter;

                                        SkillResult result = selectedChar.UseSkill(selectedTarget, skillIndex);

                                        if (result != null)
                                        {
                                            StartCoroutine(PlayerTurnAttack(result));
                                        }

                                        AzureSoundManager2D.PlaySFX("SFX_Assign");
                                    }
                                }
                                else if (state == STATE.TARGETING_ITEM)
                                {
                                    if (validTargets.Contains(lastHitCharacter))
                                    {
                                        selectedTarget = lastHitCharacter;

                                        UseItemRoutine();
                                    }
                                }
                                else if (state == STATE.VIEW)
                                {
                                    SelectedCharacter = lastHitCharacter;

                                    AzureSoundManager2D.PlaySFX("SFX_Assign");
                                }
                                else
                                {
                                    // Tapping the selected ally again deselects it and returns to
                                    // NONE. Tapping another ally sends the previous one back,
                                    // enters ACTION and steps the new one forward.
                                    if (selectedChar == lastHitCharacter)
                                    {
                                        UnselectCharacter();
                                        ChangeState(STATE.NONE);

                                        AzureSoundManager2D.PlaySFX("SFX_Unassign");
                                    }
                                    else
                                    {
                                        if (selectedChar != null)
                                        {
                                            selectedChar.BackToBattlePosition();
                                        }

                                        ChangeState(STATE.ACTION);

                                        SelectedCharacter = lastHitCharacter;

                                        selectedChar.StepForward();

                                        AzureSoundManager2D.PlaySFX("SFX_Assign");
                                    }
                                }
                            }
                            else if (lastHitCharacter.gameObject.layer == layerEnemy)
                            {

                                // The tapped enemy becomes the target before the state decides
                                // what happens: TARGETING attacks it, TARGETING_SKILL uses the
                                // skill on it, and any other state makes it the selected character
                                // after sending the previous one back.
                                SelectedTarget = lastHitCharacter;

                                switch (state)
                                {
                                    case STATE.TARGETING:
                                        if (validTargets.Contains(selectedTarget))
                                        {
                                            AttackResult result = selectedChar.Attack(selectedTarget);

                                            if (result != null)
                                            {
                                                StartCoroutine(PlayerTurnAttack(result));

                                                ChangeState(STATE.BATTLE);
                                            }
                                            
                                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                                        }

                                        break;
                                    case STATE.TARGETING_SKILL:
                                        if (validTargets.Contains(selectedTarget))
                                        {
                                            SkillResult result = selectedChar.UseSkill(selectedTarget, skillIndex);

                                            if (result != null)
                                            {
                                                StartCoroutine(PlayerTurnAttack(result));
                                            }
                                            
                                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                                        }

                                        break;
                                    default:
                                        if (selectedChar != null)
                                        {
                                            selectedChar.BackToBattlePosition();
                                            SelectedCharacter = lastHitCharacter;
                                            
                                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                                        }
                                        else
                                        {
                                            SelectedCharacter = lastHitCharacter;
                                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                                        }
                                        
                                        break;
                                }
                            }
                        }
                    }

                    break;
            }

            // Cleared after every release so the next gesture starts with no remembered unit.
            lastHitCharacter = null;
        }
    }

    /// <summary>
    /// Screen position of the last press; the release compares with it to measure the swipe
    /// distance.
    /// </summary>
    private Vector3 lastMousePos;
}
