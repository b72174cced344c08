using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One unit on the battlefield, six per side: slots 0 to 3 fight (front and back row), 4 and 5
/// wait in reserve. Allies sit on layer "Character", enemies on layer "Enemy", each with a
/// collider so taps find it. A slot without a unit keeps its object with a null BaseChar; it
/// counts as dead and is not drawn.
/// The deploy code sets BaseChar, equipmentID and the handicap, and InitCharacter (run on Start,
/// or by the dungeon when it deploys a wave) builds the battle stats from them: the unit's level
/// row of the unit table, scaled by the handicap, plus the equipment and the side's bonus. Buffs
/// add to the Total* stats while they last.
/// </summary>
[AddComponentMenu("Ingame/InGameCharacter")]
public class InGameCharacter : MonoBehaviour
{
	/// <summary>
	/// The unit's health bar, made of the bar's root object and its fill sprite.
	/// </summary>
	public class HealthBarDisplay
	{
		private readonly InGameCharacter owner;

		public HealthBarDisplay(InGameCharacter owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Hides the bar at once.
		/// </summary>
		public void InstantHide()
		{
			if (owner.healthBarRoot != null)
			{
				owner.healthBarRoot.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the bar at once, filled to the unit's current health. Empty slots show nothing.
		/// </summary>
		public void InstantShow()
		{
			if (owner.healthBarRoot != null)
			{
				owner.healthBarRoot.SetActive(owner.IsExist);
			}

			Fill();
		}

		/// <summary>
		/// Sets the fill to Health / MaxHealth in the side's colour.
		/// </summary>
		public void Fill()
		{
			if (owner.healthBarFill == null)
			{
				return;
			}

			owner.healthBarFill.fillAmount = owner.MaxHealth > 0 ? (float)owner.Health / owner.MaxHealth : 0f;
			owner.healthBarFill.color = owner.isEnemy ? ZenvonixConstants.COLOR_HEALTHBAR_ENEMY : ZenvonixConstants.COLOR_HEALTHBAR_ALLY;
		}
	}

	/// <summary>
	/// Set by the scene for enemies; a unit on layer "Enemy" is an enemy as well.
	/// </summary>
	public bool isEnemy;
	/// <summary>
	/// When set, InitCharacter and every attack and skill log the unit's numbers.
	/// </summary>
	public bool isDebugMode;
	/// <summary>
	/// Row of the equipment table worn in this battle; 0 is none.
	/// </summary>
	public int equipmentID;
	/// <summary>
	/// The unit's level, 0 for an empty slot.
	/// </summary>
	public int level;

	public GameObject healthBarRoot;
	public UISprite healthBarFill;
	public UILabel apLabel;
	/// <summary>
	/// Plays the clip of the worst ailment ("stun", "silence", "poison") over the unit.
	/// </summary>
	public tk2dSpriteAnimator ailmentAnimator;

	private Character baseChar;
	private IngameHandicap handicap;
	private EquipmentData equipment;

	private BattlePosition position;
	private InGameCharacter[] allies;
	private InGameCharacter[] enemies;

	private int health;
	private int maxHealth;
	private int ap;
	private int maxAP;
	private int apRegen;
	private float damage;
	private float accuracy;
	private float evasion;
	private float criticalRate;
	private float criticalDamage;

	private Buff[] buffs = new Buff[ZenvonixConstants.BUFF_LIMIT];

	private int poisonDuration;
	private int silenceDuration;
	private int stunDuration;
	/// <summary>
	/// Ailments put on an ally after the player's last chance to act. They are kept through the
	/// next ProgressBuff, so an ailment always costs the unit its side's next turn: the allies'
	/// buffs advance at the end of the round, after the enemy turn that may have caused them.
	/// </summary>
	private bool poisonPending, silencePending, stunPending;

	private tk2dSpriteAnimator animator;
	private tk2dSprite sprite;
	private Collider unitCollider;
	private Vector3 spriteScale = Vector3.one;
	private bool isFlipped;
	private bool isPoisonTinted;
	private string loadedAnimation;

	private HealthBarDisplay healthBar;
	/// <summary>
	/// Whether the stats were built for the current BaseChar. A unit hidden in the reserve before
	/// its first Start builds them on first use instead.
	/// </summary>
	private bool isInitialized;
	private bool isCached;

	private bool isMoving;
	private Coroutine moveRoutine;
	private Coroutine blinkRoutine;
	private bool isSubscribed;

	#region identity
	/// <summary>
	/// The unit in this slot, or null for an empty slot.
	/// </summary>
	public Character BaseChar
	{
		get { return baseChar; }
		set
		{
			baseChar = value;
			isInitialized = false;
		}
	}

	public bool IsExist
	{
		get { return baseChar != null; }
	}

	/// <summary>
	/// True for a fallen unit and for an empty slot.
	/// </summary>
	public bool IsDead
	{
		get
		{
			if (baseChar == null)
			{
				return true;
			}

			EnsureInitialized();
			return health <= 0;
		}
	}

	/// <summary>
	/// The unit's name, which is also its portrait sprite and animation bundle.
	/// </summary>
	public string PortraitName
	{
		get { return baseChar != null ? baseChar.PortraitName : string.Empty; }
	}

	/// <summary>
	/// Units of type 0 fight hand to hand and can only strike the front row (Range 0).
	/// </summary>
	public bool IsMelee
	{
		get { return baseChar != null && baseChar.Type == 0; }
	}

	/// <summary>
	/// The side holding the fortress defends and takes the fortress damage reduction.
	/// </summary>
	public bool IsDefending
	{
		get { return isEnemy == Communicator.IsAttacking; }
	}

	public int Skill1
	{
		get { return baseChar != null ? baseChar.Skill1 : 0; }
	}

	public int Skill2
	{
		get { return baseChar != null ? baseChar.Skill2 : 0; }
	}

	/// <summary>
	/// 1-based, as SkillResolver reads it.
	/// </summary>
	public int Skill1Level
	{
		get { return baseChar != null ? baseChar.Skill1Level : 0; }
	}

	public int Skill2Level
	{
		get { return baseChar != null ? baseChar.Skill2Level : 0; }
	}

	public tk2dSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dSprite>();

				if (sprite == null)
				{
					sprite = gameObject.AddComponent<tk2dSprite>();
				}
			}

			return sprite;
		}
	}

	public HealthBarDisplay HealthBar
	{
		get
		{
			if (healthBar == null)
			{
				healthBar = new HealthBarDisplay(this);
			}

			return healthBar;
		}
	}
	#endregion

	#region stats
	public int Health
	{
		get
		{
			EnsureInitialized();
			return health;
		}
	}

	public int MaxHealth
	{
		get
		{
			EnsureInitialized();
			return maxHealth;
		}
	}

	public int AP
	{
		get
		{
			EnsureInitialized();
			return ap;
		}
	}

	/// <summary>
	/// Accuracy in percent, with the handicap and equipment but without buffs.
	/// </summary>
	public float Accuracy
	{
		get
		{
			EnsureInitialized();
			return accuracy;
		}
	}

	public float Evasion
	{
		get
		{
			EnsureInitialized();
			return evasion;
		}
	}

	public float CriticalRate
	{
		get
		{
			EnsureInitialized();
			return criticalRate;
		}
	}

	/// <summary>
	/// The critical bonus over normal damage: 0.5 makes a critical hit deal 150%.
	/// </summary>
	public float CriticalDamage
	{
		get
		{
			EnsureInitialized();
			return criticalDamage;
		}
	}

	/// <summary>
	/// Damage with the damage buffs, in whole points.
	/// </summary>
	public int TotalDamage
	{
		get
		{
			EnsureInitialized();
			return Mathf.FloorToInt(damage * (100f + SumBuffs(b => b.atk)) / 100f + 0.5f);
		}
	}

	public float TotalAccuracy
	{
		get
		{
			EnsureInitialized();
			return accuracy + SumBuffs(b => b.acc);
		}
	}

	public float TotalEvasion
	{
		get
		{
			EnsureInitialized();
			return evasion + SumBuffs(b => b.eva);
		}
	}

	public float TotalCR
	{
		get
		{
			EnsureInitialized();
			return criticalRate + SumBuffs(b => b.cr);
		}
	}

	private float TotalCD
	{
		get { return criticalDamage + SumBuffs(b => b.cd) / 100f; }
	}

	/// <summary>
	/// The chance in percent that this unit's blow lands on target: its accuracy less the
	/// target's evasion, within 0 and 100.
	/// </summary>
	public float ApproxHit(InGameCharacter target)
	{
		return System.Math.Clamp(TotalAccuracy - target.TotalEvasion, 0f, 100f);
	}

	/// <summary>
	/// The percent of damage the unit's shield buffs take away, at most 100.
	/// </summary>
	public float GetShield()
	{
		return System.Math.Clamp(SumBuffs(b => b.shield), 0f, 100f);
	}

	/// <summary>
	/// HP gained each turn from regeneration buffs, scaled by the handicap's HP regeneration.
	/// </summary>
	public int HPRegen
	{
		get
		{
			float rate = handicap != null ? handicap.hpRegen : 1f;
			return Mathf.FloorToInt(SumBuffs(b => b.regenHP) * rate + 0.5f);
		}
	}

	/// <summary>
	/// The HP this unit regenerates per turn, the amount the regeneration popup shows.
	/// </summary>
	public int GetRegenHP()
	{
		return HPRegen;
	}

	/// <summary>
	/// Row of the unit's slot: 0 front, 1 back, 2 reserve.
	/// </summary>
	public int Range
	{
		get { return position != null ? (int)position.range : ZenvonixConstants.RANGE_RESERVE; }
	}

	private float SumBuffs(System.Func<Buff, float> stat)
	{
		float sum = 0f;

		for (int i = 0; i < buffs.Length; i++)
		{
			if (buffs[i] != null && buffs[i].IsActive())
			{
				sum += stat(buffs[i]);
			}
		}

		return sum;
	}
	#endregion

	#region setup
	void Awake()
	{
		CacheComponents();
	}

	void CacheComponents()
	{
		if (isCached)
		{
			return;
		}

		isCached = true;

		if (gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			isEnemy = true;
		}

		animator = GetComponent<tk2dSpriteAnimator>();
		unitCollider = GetComponent<Collider>();
		spriteScale = Sprite.scale;
	}

	/// <summary>
	/// Units deployed in Awake are built here, unless something needed them earlier.
	/// </summary>
	void Start()
	{
		if (!isInitialized)
		{
			InitCharacter();
		}

		InGameInputController input = InGameInputController.Instance;

		if (input != null && !isSubscribed)
		{
			input.StateChanged += HandleStateChanged;
			isSubscribed = true;
		}
	}

	void OnDestroy()
	{
		InGameInputController input = InGameInputController.Instance;

		if (input != null && isSubscribed)
		{
			input.StateChanged -= HandleStateChanged;
		}
	}

	/// <summary>
	/// Control coming back to the player (NONE) starts the allies' turn, so their pending
	/// ailments now count.
	/// </summary>
	void HandleStateChanged(InGameInputController.STATE state)
	{
		if (state == InGameInputController.STATE.NONE && !isEnemy)
		{
			poisonPending = false;
			silencePending = false;
			stunPending = false;
		}
	}

	/// <summary>
	/// Keeps the multipliers for the next InitCharacter; null means none.
	/// </summary>
	public void ApplyHandicap(IngameHandicap handicap)
	{
		this.handicap = handicap;
	}

	/// <summary>
	/// Builds the battle stats from BaseChar, the handicap and equipmentID, and starts the unit
	/// fresh: no buffs, no ailments, health and AP as the handicap's hp and ap shares of the
	/// maximum (full without a handicap, at least 1 HP). The handicap scales damage (str),
	/// accuracy and evasion (agi), maximum HP (vit) and the regeneration rates; the side's bonus
	/// adds to HP, damage, evasion and accuracy. An empty slot gets zero stats and is hidden.
	/// </summary>
	public void InitCharacter()
	{
		CacheComponents();
		isInitialized = true;

		buffs = new Buff[ZenvonixConstants.BUFF_LIMIT];
		ClearAilments();

		if (baseChar == null)
		{
			level = 0;
			health = maxHealth = ap = maxAP = apRegen = 0;
			damage = accuracy = evasion = criticalRate = criticalDamage = 0f;
			equipment = null;

			SetVisible(false);
			UpdateAP();
			return;
		}

		equipment = null;

		if (equipmentID > 0)
		{
			ZenvonixData.EquipmentDictionary.TryGetValue(equipmentID, out equipment);
		}

		float str = handicap != null ? handicap.strMultiplier : 1f;
		float agi = handicap != null ? handicap.agiMultiplier : 1f;
		float vit = handicap != null ? handicap.vitMultiplier : 1f;
		float hpShare = handicap != null ? handicap.hpMultiplier : 1f;
		float apShare = handicap != null ? handicap.apMultiplier : 1f;

		level = baseChar.Level;

		maxHealth = System.Math.Max(1, Mathf.FloorToInt(baseChar.MaxHealth * vit + 0.5f) + (equipment != null ? equipment.HP : 0) + (int)Bonus(UpgradeBonus.STATS.HP));
		maxAP = baseChar.MaxAP + (equipment != null ? equipment.AP : 0);
		apRegen = baseChar.APRegen + (equipment != null ? equipment.RegenAP : 0);
		damage = baseChar.Damage * str + (equipment != null ? equipment.Damage : 0) + Bonus(UpgradeBonus.STATS.DMG);
		accuracy = baseChar.Accuracy * agi + (equipment != null ? equipment.Accuracy : 0f) + Bonus(UpgradeBonus.STATS.ACC);
		evasion = baseChar.Evasion * agi + (equipment != null ? equipment.Evasion : 0f) + Bonus(UpgradeBonus.STATS.EVA);
		criticalRate = baseChar.CriticalRate + (equipment != null ? equipment.CR : 0f);
		criticalDamage = baseChar.CriticalDamage + (equipment != null ? equipment.CD / 100f : 0f);

		health = System.Math.Clamp(Mathf.FloorToInt(maxHealth * hpShare + 0.5f), 1, maxHealth);
		ap = System.Math.Clamp(Mathf.FloorToInt(maxAP * apShare + 0.5f), 0, maxAP);

		SetVisible(true);
		LoadAnimation();

		UpdateHealth();
		UpdateAP();
		ShowAilments();

		if (isDebugMode)
		{
			Debug.Log(name + ": " + PortraitName + " lv " + level + " HP " + health + "/" + maxHealth + " AP " + ap + "/" + maxAP
				+ " DMG " + damage + " ACC " + accuracy + " EVA " + evasion + " CR " + criticalRate + " CD " + criticalDamage);
		}
	}

	/// <summary>
	/// The side's bonus to a stat: the player's units get their rank's plus the bought boost (the
	/// sums the rank window shows), the PvP rival's units the rival's ("HP:n|DMG:n|EVA:n|ACC:n"),
	/// other enemies none.
	/// </summary>
	float Bonus(UpgradeBonus.STATS stat)
	{
		if (isEnemy)
		{
			return Communicator.IsPVP ? float.Parse(Communicator.RivalBonus.Split('|')[(int)stat].Split(':')[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
		}

		RankData.RankBonus rank = ZenvonixData.RankDictionary[PVPController.PlayerLevel()].Bonus;
		return new float[] { rank.HP, rank.DMG, rank.EVA, rank.ACC }[(int)stat] + UpgradeBonus.GetCurrentBonus(stat);
	}

	void LoadAnimation()
	{
		if (animator == null)
		{
			animator = gameObject.AddComponent<tk2dSpriteAnimator>();
		}

		string unitName = PortraitName;

		if (unitName == loadedAnimation)
		{
			PlayIdleAnimation();
			return;
		}

		loadedAnimation = unitName;
		ZenvonixData.LoadAnimation(unitName, animator, delegate
		{
			if (this != null && IsExist && !IsDead)
			{
				PlayIdleAnimation();
			}
		});
	}

	void EnsureInitialized()
	{
		if (!isInitialized && baseChar != null)
		{
			InitCharacter();
		}
	}

	/// <summary>
	/// An empty slot is drawn at scale zero and cannot be tapped.
	/// </summary>
	void SetVisible(bool visible)
	{
		Vector3 scale = spriteScale;
		scale.x = isFlipped ? -scale.x : scale.x;
		Sprite.scale = visible ? scale : Vector3.zero;

		if (unitCollider != null)
		{
			unitCollider.enabled = visible;
		}

		if (healthBarRoot != null)
		{
			healthBarRoot.SetActive(visible);
		}

		if (ailmentAnimator != null && !visible)
		{
			ailmentAnimator.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps the two side arrays (by reference, so later reorders show) for skills and targets.
	/// </summary>
	public void SetAlliesAndEnemies(ref InGameCharacter[] allies, ref InGameCharacter[] enemies)
	{
		this.allies = allies;
		this.enemies = enemies;
	}

	public InGameCharacter[] Allies
	{
		get { return allies; }
	}

	public InGameCharacter[] Enemies
	{
		get { return enemies; }
	}
	#endregion

	#region health and AP
	/// <summary>
	/// Heals up to MaxHealth; the dead are not healed.
	/// </summary>
	public void RecoverHealth(int amount)
	{
		if (IsDead || amount <= 0)
		{
			return;
		}

		health = System.Math.Min(maxHealth, health + amount);
	}

	/// <summary>
	/// Takes health down to 0 at the least. A unit brought to 0 falls: its buffs and ailments end.
	/// </summary>
	public void ReduceHealth(int amount)
	{
		if (IsDead || amount <= 0)
		{
			return;
		}

		health = System.Math.Max(0, health - amount);

		if (health == 0)
		{
			buffs = new Buff[ZenvonixConstants.BUFF_LIMIT];
			ClearAilments();
		}
	}

	/// <summary>
	/// Adds the regeneration buffs' HP.
	/// </summary>
	public void RegenHealth()
	{
		RecoverHealth(HPRegen);
	}

	/// <summary>
	/// Spends AP, never below 0; a negative amount gives AP back, up to the maximum.
	/// </summary>
	public void ReduceAP(int amount)
	{
		EnsureInitialized();
		ap = System.Math.Clamp(ap - amount, 0, maxAP);
	}

	/// <summary>
	/// Adds AP up to the maximum.
	/// </summary>
	public void RecoverAP(int amount)
	{
		if (IsDead || amount <= 0)
		{
			return;
		}

		ap = System.Math.Min(maxAP, ap + amount);
	}

	/// <summary>
	/// The turn's AP regeneration: the unit's rate plus its equipment's, scaled by the handicap.
	/// </summary>
	public void RegenAP()
	{
		float rate = handicap != null ? handicap.apRegen : 1f;
		RegenAP(Mathf.FloorToInt(apRegen * rate + 0.5f));
	}

	public void RegenAP(int amount)
	{
		RecoverAP(amount);
	}

	/// <summary>
	/// Brings a unit back with full health and no buffs or ailments; an empty slot stays empty.
	/// </summary>
	public void Revive()
	{
		if (!IsExist)
		{
			return;
		}

		EnsureInitialized();
		health = maxHealth;
		buffs = new Buff[ZenvonixConstants.BUFF_LIMIT];
		ClearAilments();

		SetVisible(true);
		PlayIdleAnimation();
		UpdateAP();
		ShowAilments();
	}
	#endregion

	#region ailments
	public bool IsPoisoned
	{
		get { return poisonDuration > 0; }
	}

	public bool IsSilenced
	{
		get { return silenceDuration > 0; }
	}

	public bool IsStunned
	{
		get { return stunDuration > 0; }
	}

	public int PoisonDuration
	{
		get { return poisonDuration; }
	}

	public int SilenceDuration
	{
		get { return silenceDuration; }
	}

	public int StunDuration
	{
		get { return stunDuration; }
	}

	/// <summary>
	/// Poisons for the given turns, or the longer of old and new. False when the equipment guards
	/// against poison, or the unit is already down.
	/// </summary>
	public bool ApplyPoison(int turns)
	{
		if (IsDead || (equipment != null && equipment.AntiPoison))
		{
			return false;
		}

		poisonDuration = System.Math.Max(poisonDuration, turns);
		poisonPending = !isEnemy;
		return true;
	}

	/// <summary>
	/// A silenced unit cannot use skills.
	/// </summary>
	public bool ApplySilence(int turns)
	{
		if (IsDead || (equipment != null && equipment.AntiSilence))
		{
			return false;
		}

		silenceDuration = System.Math.Max(silenceDuration, turns);
		silencePending = !isEnemy;
		return true;
	}

	/// <summary>
	/// A stunned unit can neither attack nor use skills.
	/// </summary>
	public bool ApplyStun(int turns)
	{
		if (IsDead || (equipment != null && equipment.AntiStun))
		{
			return false;
		}

		stunDuration = System.Math.Max(stunDuration, turns);
		stunPending = !isEnemy;
		return true;
	}

	/// <summary>
	/// Ends one ailment: ZenvonixConstants.AILMENTS_POISON, AILMENTS_SILENCE or AILMENTS_STUN.
	/// </summary>
	public void Cure(int ailment)
	{
		switch (ailment)
		{
			case ZenvonixConstants.AILMENTS_POISON:
				poisonDuration = 0;
				poisonPending = false;
				break;
			case ZenvonixConstants.AILMENTS_SILENCE:
				silenceDuration = 0;
				silencePending = false;
				break;
			case ZenvonixConstants.AILMENTS_STUN:
				stunDuration = 0;
				stunPending = false;
				break;
		}

		ShowAilments();
	}

	public void CureAll()
	{
		ClearAilments();
		ShowAilments();
	}

	void ClearAilments()
	{
		poisonDuration = silenceDuration = stunDuration = 0;
		poisonPending = silencePending = stunPending = false;
	}

	/// <summary>
	/// Advances one turn: every timed buff and ailment loses a turn and ends at 0. An ailment an
	/// ally got since the player last had control is kept this once (see the pending flags).
	/// </summary>
	public void ProgressBuff()
	{
		for (int i = 0; i < buffs.Length; i++)
		{
			if (buffs[i] == null || buffs[i].isPermanent)
			{
				continue;
			}

			buffs[i].duration--;

			if (buffs[i].duration <= 0)
			{
				buffs[i] = null;
			}
		}

		if (poisonPending)
			poisonPending = false;
		else if (poisonDuration > 0)
			poisonDuration--;

		if (silencePending)
			silencePending = false;
		else if (silenceDuration > 0)
			silenceDuration--;

		if (stunPending)
			stunPending = false;
		else if (stunDuration > 0)
			stunDuration--;

		ShowAilments();
	}
	#endregion

	#region buffs
	/// <summary>
	/// Adds a buff. A buff of the same name is replaced (its turns start again); otherwise it
	/// takes a free slot, or, with all BUFF_LIMIT slots taken, the place of the timed buff with
	/// the fewest turns left.
	/// </summary>
	public void ApplyBuff(Buff buff)
	{
		if (buff == null || !buff.IsActive() || IsDead)
		{
			return;
		}

		int slot = -1;

		for (int i = 0; i < buffs.Length; i++)
		{
			if (buffs[i] != null && buffs[i].IsActive() && buffs[i].buffName == buff.buffName)
			{
				slot = i;
				break;
			}
		}

		if (slot < 0)
		{
			for (int i = 0; i < buffs.Length; i++)
			{
				if (buffs[i] == null || !buffs[i].IsActive())
				{
					slot = i;
					break;
				}
			}
		}

		if (slot < 0)
		{
			for (int i = 0; i < buffs.Length; i++)
			{
				if (buffs[i].isPermanent)
				{
					continue;
				}

				if (slot < 0 || buffs[i].duration < buffs[slot].duration)
				{
					slot = i;
				}
			}
		}

		if (slot >= 0)
		{
			buffs[slot] = buff;
		}
	}

	/// <summary>
	/// Whether a buff of that name (the skill's name) is on the unit.
	/// </summary>
	public bool HasBuff(string buffName)
	{
		for (int i = 0; i < buffs.Length; i++)
		{
			if (buffs[i] != null && buffs[i].IsActive() && buffs[i].buffName == buffName)
			{
				return true;
			}
		}

		return false;
	}

	public bool HasActiveBuff()
	{
		for (int i = 0; i < buffs.Length; i++)
		{
			if (buffs[i] != null && buffs[i].IsActive())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Whether a buff raises what the unit deals: damage, accuracy, critical rate or critical
	/// damage.
	/// </summary>
	public bool HasOffensiveBuff()
	{
		for (int i = 0; i < buffs.Length; i++)
		{
			Buff b = buffs[i];

			if (b != null && b.IsActive() && (b.atk > 0 || b.acc > 0 || b.cr > 0 || b.cd > 0))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The buff slots, BUFF_LIMIT long; a free slot is null.
	/// </summary>
	public Buff[] GetBuffs()
	{
		return buffs;
	}
	#endregion

	#region position and movement
	/// <summary>
	/// The slot the unit belongs to. Setting it also makes the slot point back at this unit.
	/// </summary>
	public BattlePosition Position
	{
		get { return position; }
		set
		{
			position = value;

			if (position != null)
			{
				position.Character = this;
			}
		}
	}

	public bool IsMoving
	{
		get { return isMoving; }
	}

	public void SetBattlePositionAndTeleport(BattlePosition position)
	{
		Position = position;
		TeleportToBattlePosition();
	}

	/// <summary>
	/// Puts the unit on its slot at once, ending any walk.
	/// </summary>
	public void TeleportToBattlePosition()
	{
		StopMove();

		if (position != null)
		{
			transform.position = position.transform.position;
		}
	}

	/// <summary>
	/// Walks to the slot; the caller runs it as a coroutine and may wait for it. A living unit
	/// coming out of the hidden reserve is shown first, with its health bar.
	/// </summary>
	public IEnumerator Reposition()
	{
		StopMove();

		if (position == null)
		{
			yield break;
		}

		if (!IsDead && !gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			HealthBar.InstantShow();
			PlayIdleAnimation();
		}

		moveRoutine = StartMoveOrTeleport(position.transform.position);
		yield return moveRoutine;
	}

	/// <summary>
	/// The selected unit steps STEP_FORWARD_RANGE towards the enemy side.
	/// </summary>
	public void StepForward()
	{
		if (position == null || IsDead)
		{
			return;
		}

		Vector3 target = position.transform.position;
		target.x += isEnemy ? -ZenvonixConstants.STEP_FORWARD_RANGE : ZenvonixConstants.STEP_FORWARD_RANGE;

		StopMove();
		moveRoutine = StartMoveOrTeleport(target);
	}

	/// <summary>
	/// Walks back onto the slot, facing the enemy again.
	/// </summary>
	public void BackToBattlePosition()
	{
		if (position == null)
		{
			return;
		}

		if (isFlipped)
		{
			FlipSprite();
		}

		StopMove();
		moveRoutine = StartMoveOrTeleport(position.transform.position);
	}

	/// <summary>
	/// Trades slots with the unit (or empty slot's unit) on target, so every slot keeps one.
	/// Another side's slot sends the unit back instead. Both teleport when teleport is set, else
	/// both walk.
	/// </summary>
	public void SwapPosition(BattlePosition target, bool teleport)
	{
		BattlePosition own = position;
		InGameCharacter other = target != null ? target.Character : null;

		if (target == null || target == own || other == null || other.isEnemy != isEnemy)
		{
			if (teleport)
				TeleportToBattlePosition();
			else
				BackToBattlePosition();
			return;
		}

		other.Position = own;
		Position = target;

		if (teleport)
		{
			TeleportToBattlePosition();
			other.TeleportToBattlePosition();
		}
		else
		{
			BackToBattlePosition();
			other.BackToBattlePosition();
		}
	}

	Coroutine StartMoveOrTeleport(Vector3 target)
	{
		if (!gameObject.activeInHierarchy)
		{
			transform.position = target;
			return null;
		}

		return StartCoroutine(MoveTo(target));
	}

	IEnumerator MoveTo(Vector3 target)
	{
		isMoving = true;

		Vector3 start = transform.position;
		float duration = ZenvonixConstants.ANIMATION_DURATION_MOVE;
		float t = 0f;

		while (t < duration)
		{
			t += Time.deltaTime;
			transform.position = Vector3.Lerp(start, target, Mathf.Clamp01(t / duration));
			yield return null;
		}

		transform.position = target;
		isMoving = false;
		moveRoutine = null;
	}

	void StopMove()
	{
		if (moveRoutine != null)
		{
			StopCoroutine(moveRoutine);
			moveRoutine = null;
		}

		isMoving = false;
	}
	#endregion

	#region actions
	/// <summary>
	/// A living, unstunned unit outside the reserve with the attack's AP and someone to hit.
	/// </summary>
	public bool CanAttack()
	{
		if (IsDead || IsStunned || Range == ZenvonixConstants.RANGE_RESERVE || ap < ZenvonixConstants.AP_COST_ATTACK)
		{
			return false;
		}

		return GetValidAttackTarget().Count > 0;
	}

	/// <summary>
	/// The living enemies outside the reserve; a melee unit reaches the front row (Range 0) only.
	/// </summary>
	public List<InGameCharacter> GetValidAttackTarget()
	{
		List<InGameCharacter> result = new List<InGameCharacter>();

		if (enemies == null)
		{
			return result;
		}

		for (int i = 0; i < enemies.Length; i++)
		{
			InGameCharacter enemy = enemies[i];

			if (enemy == null || !enemy.IsExist || enemy.IsDead || enemy.Range == ZenvonixConstants.RANGE_RESERVE)
			{
				continue;
			}

			if (IsMelee && enemy.Range != ZenvonixConstants.RANGE_FRONT)
			{
				continue;
			}

			result.Add(enemy);
		}

		return result;
	}

	/// <summary>
	/// A basic attack for AP_COST_ATTACK AP, or null when the unit cannot attack that target.
	/// It lands with ApproxHit percent; a landed blow is critical with TotalCR percent and then
	/// deals (1 + critical damage) times as much. Damage goes through the fortress reduction of a
	/// defending target and its shield. A target that lives through a landed blow strikes back
	/// with its counter buffs (that percent of its own damage).
	/// </summary>
	public AttackResult Attack(InGameCharacter target)
	{
		if (target == null || !CanAttack() || !GetValidAttackTarget().Contains(target))
		{
			return null;
		}

		ReduceAP(ZenvonixConstants.AP_COST_ATTACK);

		AttackResult result = new AttackResult();
		result.Attacker = this;
		result.Target = target;
		result.IsHit = AzureRNG.TryChance(ApproxHit(target));

		float reduction = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel];

		if (result.IsHit)
		{
			result.IsCritical = AzureRNG.TryChance(TotalCR);

			float rate = result.IsCritical ? 100f * (1f + TotalCD) : 100f;
			result.Damage = DamageCalculator.CalculateDamage(TotalDamage, rate, target.IsDefending, reduction, target.GetShield());
			target.ReduceHealth(result.Damage);

			float counter = target.SumBuffs(b => b.counter);

			if (!target.IsDead && counter > 0f)
			{
				result.IsCountered = true;
				result.CounterDamage = DamageCalculator.CalculateDamage(target.TotalDamage, counter, IsDefending, reduction, GetShield());
				ReduceHealth(result.CounterDamage);
			}
		}

		result.IsTargetDead = target.IsDead;
		result.IsAttackerDead = IsDead;

		if (isDebugMode)
		{
			Debug.Log(name + " attacks " + target.name + ": hit " + result.IsHit + " critical " + result.IsCritical + " damage " + result.Damage
				+ " counter " + result.CounterDamage);
		}

		return result;
	}

	/// <summary>
	/// Uses the first (0) or second (1) skill on target through SkillResolver; null when the
	/// skill cannot be used now.
	/// </summary>
	public SkillResult UseSkill(InGameCharacter target, int skillIndex)
	{
		int skillID = skillIndex == 0 ? Skill1 : Skill2;

		if (!CanUseSkill(skillID))
		{
			return null;
		}

		SkillResult result = SkillResolver.ResolveEffects(target, this, ZenvonixData.SkillDictionary[skillID], skillIndex);

		if (isDebugMode && result != null)
		{
			Debug.Log(name + " uses " + result.SkillName + " on " + result.Targets.Length + " target(s)");
		}

		return result;
	}

	/// <summary>
	/// Whether skillID is one of the unit's two skills.
	/// </summary>
	public bool HasSkill(int skillID)
	{
		return skillID > 0 && IsExist && (skillID == Skill1 || skillID == Skill2);
	}

	/// <summary>
	/// Silence and stun keep every skill from being used.
	/// </summary>
	public bool IsSkillRestricted(int skillID)
	{
		return IsSilenced || IsStunned;
	}

	public bool IsApEnoughToSkill(int skillID)
	{
		SkillData skill;

		if (!ZenvonixData.SkillDictionary.TryGetValue(skillID, out skill))
		{
			return false;
		}

		return ap >= skill.APCost;
	}

	/// <summary>
	/// The HP cost must leave the unit alive; a cost in percent of the current health always
	/// does while below 100.
	/// </summary>
	public bool IsHpEnoughToSkill(int skillID)
	{
		SkillData skill;

		if (!ZenvonixData.SkillDictionary.TryGetValue(skillID, out skill))
		{
			return false;
		}

		if (skill.HPCost <= 0)
		{
			return true;
		}

		if (skill.isHPPercentage)
		{
			return skill.HPCost < 100 && health > 0;
		}

		return health > skill.HPCost;
	}

	/// <summary>
	/// A living unit outside the reserve that has the skill, is free to use it and can pay for it.
	/// </summary>
	public bool CanUseSkill(int skillID)
	{
		return !IsDead && Range != ZenvonixConstants.RANGE_RESERVE && HasSkill(skillID) && !IsSkillRestricted(skillID)
			&& IsApEnoughToSkill(skillID) && IsHpEnoughToSkill(skillID);
	}
	#endregion

	#region display
	/// <summary>
	/// Redraws the health bar from the current health.
	/// </summary>
	public void UpdateHealth()
	{
		HealthBar.Fill();
	}

	/// <summary>
	/// Redraws the AP count.
	/// </summary>
	public void UpdateAP()
	{
		if (apLabel != null)
		{
			apLabel.text = IsExist ? ap.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// Shows the worst ailment's clip over the unit (stun, then silence, then poison) and tints a
	/// poisoned unit green; a unit without ailments shows none.
	/// </summary>
	public void ShowAilments()
	{
		string clip = null;

		if (IsStunned)
			clip = ZenvonixConstants.ANIMATION_AILMENTS_STUN;
		else if (IsSilenced)
			clip = ZenvonixConstants.ANIMATION_AILMENTS_SILENCE;
		else if (IsPoisoned)
			clip = ZenvonixConstants.ANIMATION_AILMENTS_POISON;

		if (ailmentAnimator != null)
		{
			bool show = clip != null && !IsDead;
			ailmentAnimator.gameObject.SetActive(show);

			if (show)
			{
				ailmentAnimator.Play(clip);
			}
		}

		// The tint is only touched when the poison starts or ends, so other tints stay.
		if (IsPoisoned != isPoisonTinted)
		{
			isPoisonTinted = IsPoisoned;
			Sprite.color = isPoisonTinted ? ZenvonixConstants.COLOR_POISONED : Color.white;
		}
	}

	/// <summary>
	/// Plays one of the unit's clips ("idle", "attack", "dash", "cast1", "stun", ...).
	/// </summary>
	public void PlayAnimation(string clip)
	{
		if (!IsExist)
		{
			return;
		}

		if (animator == null)
		{
			animator = gameObject.AddComponent<tk2dSpriteAnimator>();
		}

		animator.Play(clip);
	}

	/// <summary>
	/// The resting clip: "stun" while stunned, else "idle".
	/// </summary>
	public void PlayIdleAnimation()
	{
		PlayAnimation(IsStunned ? ZenvonixConstants.ANIMATION_STUN : ZenvonixConstants.ANIMATION_IDLE);
	}

	/// <summary>
	/// Freezes the unit: walks stop where they are and the clip holds its frame.
	/// </summary>
	public void StopAllAnimation()
	{
		StopMove();

		if (blinkRoutine != null)
		{
			StopCoroutine(blinkRoutine);
			blinkRoutine = null;
		}

		if (animator != null)
		{
			animator.enabled = false;
		}
	}

	/// <summary>
	/// Lets a frozen unit move again, back in its resting clip.
	/// </summary>
	public void ResumeAnimation()
	{
		if (animator != null)
		{
			animator.enabled = true;
		}

		PlayIdleAnimation();
	}

	/// <summary>
	/// Turns the unit to face the other way (and back on the next call).
	/// </summary>
	public void FlipSprite()
	{
		isFlipped = !isFlipped;

		Vector3 scale = Sprite.scale;
		scale.x = -scale.x;
		Sprite.scale = scale;
	}

	/// <summary>
	/// Flashes the unit white and back over half a second, through the "_Whiteness" value of
	/// its renderer's material.
	/// </summary>
	public void BlinkWhite()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		if (blinkRoutine != null)
		{
			StopCoroutine(blinkRoutine);
		}

		blinkRoutine = StartCoroutine(PlayBlinkWhite(0.5f));
	}

	IEnumerator PlayBlinkWhite(float duration)
	{
		Renderer unitRenderer = GetComponent<Renderer>();

		if (unitRenderer == null)
		{
			blinkRoutine = null;
			yield break;
		}

		int whiteness = Shader.PropertyToID("_Whiteness");
		float half = duration * 0.5f;
		float t = 0f;

		while (t < duration)
		{
			t += Time.deltaTime;
			float value = t < half ? t / half : System.Math.Max(0f, (duration - t) / half);
			unitRenderer.material.SetFloat(whiteness, value);
			yield return null;
		}

		unitRenderer.material.SetFloat(whiteness, 0f);
		blinkRoutine = null;
	}
	#endregion
}
