using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Azure.Tween.Function;

/// <summary>
/// Plays what happens in battle on screen: attacks, skills (through InGameEffectsModule and the
/// skill's SkillAnimationModule), poison ticks, weather, deaths and rearranging, together with
/// the pieces the skill animations compose (blackout and highlight, health bars, skill name
/// banner, floating texts, unit clips and moves, stagger, evade, camera shake). It shows results
/// that were already applied; only the poison tick deals its own damage. Methods that take time
/// return a Coroutine (or an IEnumerator) the caller can yield on.
/// </summary>
public class BattleAnimationController : MonoBehaviour
{
	/// <summary>
	/// Raised once for each unit whose death is played, as its death starts.
	/// </summary>
	public static event Action<InGameCharacter> CharacterDied;

	/// <summary>
	/// A dark screen-wide quad between the field and the highlighted units; its material colour
	/// fades to ZenvonixConstants.HIGHLIGHT_DARK while the blackout is on.
	/// </summary>
	public Renderer blackout;

	/// <summary>
	/// Shakes the battle camera. When the scene sets none, the main camera's tweener is used (and
	/// added on first use).
	/// </summary>
	public ObjectTweener cameraShaker;

	/// <summary>
	/// How far a hit pushes a unit back, and how far an evading unit hops away (world units).
	/// </summary>
	public float staggerDistance = 12f;
	public float evadeDistance = 30f;

	/// <summary>
	/// How long a unit without a clip player holds a pose that PlayUnitAnimation waits for.
	/// </summary>
	private const float DEFAULT_CLIP_LENGTH = 0.5f;

	/// <summary>
	/// Text slots of PopUpTextController: 0-3 for allies, 4-7 for enemies.
	/// </summary>
	private const int ENEMY_TEXT_OFFSET = 4;

	private const string SFX_GET_HIT = "SFX_GetHit";

	private InGameEffectsModule effects;
	private PopUpTextController textController;
	private SkillNameController skillNameController;

	private bool isPlaying;
	private bool isAnyoneKilled;
	private int dyingCount;

	private readonly List<InGameCharacter> dying = new List<InGameCharacter>();
	private readonly List<InGameCharacter> highlighted = new List<InGameCharacter>();
	private readonly Dictionary<InGameCharacter, float> highlightOriginalZ = new Dictionary<InGameCharacter, float>();
	private readonly Dictionary<InGameCharacter, Vector3> staggerOrigin = new Dictionary<InGameCharacter, Vector3>();
	private readonly Dictionary<int, WeatherAnimation> weatherAnimations = new Dictionary<int, WeatherAnimation>();

	private Coroutine blackoutRoutine;

	/// <summary>
	/// True while PlayBattleAnimation, PlayPoison or PlayWeatherAnimation is running.
	/// </summary>
	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	/// <summary>
	/// Whether the last attack, skill, poison tick or weather played killed any unit.
	/// </summary>
	public bool IsAnyoneKilled
	{
		get { return isAnyoneKilled; }
	}

	/// <summary>
	/// True while any floating text is still up.
	/// </summary>
	public bool IsShowingText
	{
		get { return TextController != null && TextController.IsPlaying; }
	}

	/// <summary>
	/// True while any death is being played.
	/// </summary>
	public bool IsPlayingDead
	{
		get { return dyingCount > 0; }
	}

	private InGameEffectsModule Effects
	{
		get
		{
			if (effects == null)
				effects = FindObjectOfType<InGameEffectsModule>();
			return effects;
		}
	}

	private PopUpTextController TextController
	{
		get
		{
			if (textController == null)
				textController = FindObjectOfType<PopUpTextController>();
			return textController;
		}
	}

	private SkillNameController SkillName
	{
		get
		{
			if (skillNameController == null)
				skillNameController = FindObjectOfType<SkillNameController>();
			return skillNameController;
		}
	}

	void Start()
	{
		if (blackout != null)
		{
			SetBlackoutAlpha(0);
		}
	}

	#region Units

	/// <summary>
	/// Both sides' six units as the battle controller holds them, allies first.
	/// </summary>
	private List<InGameCharacter> AllUnits()
	{
		List<InGameCharacter> units = new List<InGameCharacter>(12);
		InGameInputController input = InGameInputController.Instance;

		if (input != null)
		{
			if (input.allies != null)
				units.AddRange(input.allies);
			if (input.enemies != null)
				units.AddRange(input.enemies);
		}
		else
		{
			units.AddRange(FindObjectsOfType<InGameCharacter>());
		}

		units.RemoveAll(u => u == null);
		return units;
	}

	/// <summary>
	/// The middle of the allies' battle positions.
	/// </summary>
	public Vector3 GetPlayerCenterPos()
	{
		InGameInputController input = InGameInputController.Instance;

		if (input.centerBattlePosAlly != null)
			return input.centerBattlePosAlly.position;

		return CenterOf(input.allyPositions);
	}

	/// <summary>
	/// The middle of the enemies' battle positions.
	/// </summary>
	public Vector3 GetEnemyCenterPos()
	{
		InGameInputController input = InGameInputController.Instance;

		if (input.centerBattlePosEnemy != null)
			return input.centerBattlePosEnemy.position;

		return CenterOf(input.enemyPositions);
	}

	private static Vector3 CenterOf(BattlePosition[] positions)
	{
		Vector3 sum = Vector3.zero;
		int count = 0;

		for (int i = 0; i < positions.Length; i++)
		{
			if (positions[i] != null && positions[i].range != BattlePosition.RANGE.RESERVE)
			{
				sum += positions[i].transform.position;
				count++;
			}
		}

		return count > 0 ? sum / count : sum;
	}

	#endregion

	#region Health bars

	/// <summary>
	/// Shows the bars of every living unit on the field and hides those of dead or empty slots.
	/// </summary>
	public void ShowAllHealthbar()
	{
		List<InGameCharacter> units = AllUnits();

		for (int i = 0; i < units.Count; i++)
		{
			InGameCharacter unit = units[i];

			if (unit.HealthBar == null)
				continue;

			if (unit.IsExist && !unit.IsDead && unit.gameObject.activeInHierarchy)
				unit.HealthBar.InstantShow();
			else
				unit.HealthBar.InstantHide();
		}
	}

	public void HideAllHealthbar()
	{
		List<InGameCharacter> units = AllUnits();

		for (int i = 0; i < units.Count; i++)
		{
			if (units[i].HealthBar != null)
				units[i].HealthBar.InstantHide();
		}
	}

	/// <summary>
	/// Only the given units show their bars (dead ones too, so a revive can be followed); null
	/// entries and empty slots are skipped.
	/// </summary>
	public void ShowTargetsHealthbar(InGameCharacter[] targets)
	{
		HideAllHealthbar();

		if (targets == null)
			return;

		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null && targets[i].IsExist && targets[i].HealthBar != null)
				targets[i].HealthBar.InstantShow();
		}
	}

	#endregion

	#region Blackout and highlight

	/// <summary>
	/// Fades the blackout in (to the alpha of ZenvonixConstants.HIGHLIGHT_DARK) or out over
	/// duration seconds. A fade still running is replaced.
	/// </summary>
	public Coroutine SetBlackout(bool isOn, float duration)
	{
		if (blackoutRoutine != null)
			StopCoroutine(blackoutRoutine);

		blackoutRoutine = StartCoroutine(FadeBlackout(isOn ? ZenvonixConstants.HIGHLIGHT_DARK.a : 0f, duration));
		return blackoutRoutine;
	}

	private IEnumerator FadeBlackout(float targetAlpha, float duration)
	{
		if (blackout == null)
		{
			yield return new WaitForSeconds(duration);
			yield break;
		}

		blackout.enabled = true;

		float startAlpha = blackout.material.color.a;
		float t = 0;

		while (t < duration)
		{
			t += Time.deltaTime;
			SetBlackoutAlpha(Mathf.Lerp(startAlpha, targetAlpha, Easing.QuadInOut(t / duration)));
			yield return null;
		}

		SetBlackoutAlpha(targetAlpha);
		blackoutRoutine = null;
	}

	private void SetBlackoutAlpha(float alpha)
	{
		Color color = ZenvonixConstants.HIGHLIGHT_DARK;
		color.a = alpha;
		blackout.material.color = color;
		blackout.enabled = alpha > 0;
	}

	/// <summary>
	/// Brings the unit in front of the blackout until UnHighlightUnits.
	/// </summary>
	public void HighlightUnit(InGameCharacter unit)
	{
		if (unit == null || highlighted.Contains(unit))
			return;

		highlighted.Add(unit);

		Vector3 pos = unit.transform.position;
		highlightOriginalZ[unit] = pos.z;

		if (blackout != null)
		{
			pos.z = Math.Min(pos.z, blackout.transform.position.z - 1f);
			unit.transform.position = pos;
		}
	}

	public void HighlightUnits(InGameCharacter[] units)
	{
		if (units == null)
			return;

		for (int i = 0; i < units.Length; i++)
		{
			HighlightUnit(units[i]);
		}
	}

	/// <summary>
	/// Puts every highlighted unit back to the depth it had before.
	/// </summary>
	public void UnHighlightUnits()
	{
		for (int i = 0; i < highlighted.Count; i++)
		{
			InGameCharacter unit = highlighted[i];

			if (unit == null)
				continue;

			Vector3 pos = unit.transform.position;
			pos.z = highlightOriginalZ[unit];
			unit.transform.position = pos;
		}

		highlighted.Clear();
		highlightOriginalZ.Clear();
	}

	#endregion

	#region Skill name and texts

	public Coroutine ShowSkillName(string skillName)
	{
		if (SkillName == null)
			return null;

		return SkillName.Show(skillName);
	}

	public Coroutine HideSkillName()
	{
		if (SkillName == null)
			return null;

		return SkillName.HideSkillName();
	}

	/// <summary>
	/// Floats text over the unit in the index-th text slot of its side (slots 0-3 allies, 4-7
	/// enemies, wrapping round when index runs past them). With onPosition the text stands over
	/// the unit's battle position rather than where the unit is now.
	/// </summary>
	public void ShowTextWithIndex(string text, InGameCharacter unit, int index, bool onPosition)
	{
		if (TextController == null || unit == null || string.IsNullOrEmpty(text))
			return;

		TextController.ShowText(TextSlot(unit, index), text, unit, onPosition && unit.Position != null);
	}

	public void ShowTextWithIndex(string text, InGameCharacter unit, int index)
	{
		ShowTextWithIndex(text, unit, index, false);
	}

	/// <summary>
	/// Floats texts[i] over targets[i] for every pair; empty texts and missing units are skipped.
	/// </summary>
	public void ShowTexts(string[] texts, InGameCharacter[] targets)
	{
		if (texts == null || targets == null)
			return;

		for (int i = 0; i < texts.Length && i < targets.Length; i++)
		{
			ShowTextWithIndex(texts[i], targets[i], i);
		}
	}

	private int TextSlot(InGameCharacter unit, int index)
	{
		int slot = index + (unit.isEnemy ? ENEMY_TEXT_OFFSET : 0);
		int count = TextController.textAnimations.Length;

		return count > 0 ? slot % count : slot;
	}

	#endregion

	#region Unit clips and moves

	/// <summary>
	/// Plays the unit's clip; the returned coroutine ends when the clip has played once through
	/// (or when something else replaces it on the unit).
	/// </summary>
	public Coroutine PlayUnitAnimation(InGameCharacter unit, string clip)
	{
		return StartCoroutine(PlayingUnitAnimation(unit, clip));
	}

	private IEnumerator PlayingUnitAnimation(InGameCharacter unit, string clip)
	{
		unit.PlayAnimation(clip);

		tk2dSpriteAnimator animator = unit.GetComponent<tk2dSpriteAnimator>();
		bool isOwnClip = animator != null && animator.CurrentClip != null && animator.CurrentClip.name == clip;
		float length = isOwnClip ? animator.CurrentClip.Length : DEFAULT_CLIP_LENGTH;
		float t = 0;

		while (t < length)
		{
			if (isOwnClip && animator.CurrentClip.name != clip)
				yield break;

			t += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Dashes the unit to pos in ZenvonixConstants.ANIMATION_DURATION_MOVE, kicking up dust behind
	/// it when withDust is set.
	/// </summary>
	public Coroutine MoveUnitTo(InGameCharacter unit, Vector3 pos, bool withDust)
	{
		unit.PlayAnimation(ZenvonixConstants.ANIMATION_DASH);

		if (withDust && Effects != null)
			Effects.PlayDust(unit, false);

		return StartCoroutine(Move(unit.transform, pos, ZenvonixConstants.ANIMATION_DURATION_MOVE));
	}

	/// <summary>
	/// Dashes the unit back to its battle position, with dust when withDust is set, and ends in
	/// its idle clip.
	/// </summary>
	public Coroutine PlayMoveBack(InGameCharacter unit, bool withDust)
	{
		return StartCoroutine(MovingBack(unit, withDust));
	}

	private IEnumerator MovingBack(InGameCharacter unit, bool withDust)
	{
		unit.PlayAnimation(ZenvonixConstants.ANIMATION_DASH);

		if (withDust && Effects != null)
			Effects.PlayDust(unit, true);

		Vector3 home = unit.Position != null ? unit.Position.transform.position : unit.transform.position;
		home.z = unit.transform.position.z;

		yield return StartCoroutine(Move(unit.transform, home, ZenvonixConstants.ANIMATION_DURATION_MOVE));

		unit.PlayIdleAnimation();
	}

	private IEnumerator Move(Transform target, Vector3 to, float duration)
	{
		Vector3 from = target.position;
		float t = 0;

		while (t < duration)
		{
			t += Time.deltaTime;
			target.position = Vector3.Lerp(from, to, Easing.QuadOut(t / duration));
			yield return null;
		}

		target.position = to;
	}

	/// <summary>
	/// Shakes the camera count times to each side, range units away, over duration seconds.
	/// </summary>
	public Coroutine ShakeCamera(int count, float duration, float range)
	{
		return StartCoroutine(ShakingCamera(count, duration, range));
	}

	private IEnumerator ShakingCamera(int count, float duration, float range)
	{
		ObjectTweener shaker = CameraShaker();

		if (shaker == null || shaker.IsTweening)
		{
			yield return new WaitForSeconds(duration);
			yield break;
		}

		shaker.Shake(true, count, duration, range);

		// The tweener reaches at most one shake point a frame, so a short shake at a low frame
		// rate runs past duration; the limit only guards against a camera that never settles.
		float limit = duration + 2f;

		while (shaker.IsTweening && limit > 0)
		{
			limit -= Time.deltaTime;
			yield return null;
		}
	}

	private ObjectTweener CameraShaker()
	{
		if (cameraShaker != null)
			return cameraShaker;

		Camera cam = InGameInputController.Instance != null && InGameInputController.Instance.mainCamera != null
			? InGameInputController.Instance.mainCamera
			: Camera.main;

		if (cam == null)
			return null;

		cameraShaker = cam.GetComponent<ObjectTweener>();

		if (cameraShaker == null)
			cameraShaker = cam.gameObject.AddComponent<ObjectTweener>();

		return cameraShaker;
	}

	#endregion

	#region Hits, evades, deaths

	/// <summary>
	/// The unit reels from a hit: its stagger clip, pushed back from the opposing side and eased
	/// back over duration. It stays in the stagger clip; the caller sets the next one.
	/// </summary>
	public Coroutine PlayStagger(InGameCharacter unit, float duration)
	{
		return StartCoroutine(Staggering(unit, duration));
	}

	private IEnumerator Staggering(InGameCharacter unit, float duration)
	{
		unit.PlayAnimation(ZenvonixConstants.ANIMATION_STAGGER);

		// A unit hit again while reeling returns to where the first hit found it.
		bool isFirst = !staggerOrigin.ContainsKey(unit);
		if (isFirst)
			staggerOrigin[unit] = unit.transform.position;

		Vector3 origin = staggerOrigin[unit];
		Vector3 pushed = origin + new Vector3(unit.isEnemy ? staggerDistance : -staggerDistance, 0, 0);

		duration = Math.Max(duration, 0);

		yield return StartCoroutine(Move(unit.transform, pushed, duration * 0.2f));
		yield return StartCoroutine(Move(unit.transform, origin, duration * 0.8f));

		if (isFirst)
			staggerOrigin.Remove(unit);
	}

	/// <summary>
	/// The unit hops away from the blow and back.
	/// </summary>
	public Coroutine PlayEvade(InGameCharacter unit)
	{
		return StartCoroutine(Evading(unit));
	}

	private IEnumerator Evading(InGameCharacter unit)
	{
		Vector3 origin = unit.transform.position;
		Vector3 away = origin + new Vector3(unit.isEnemy ? evadeDistance : -evadeDistance, 0, 0);

		yield return StartCoroutine(Move(unit.transform, away, ZenvonixConstants.ANIMATION_DURATION_EVADE));
		yield return new WaitForSeconds(ZenvonixConstants.ANIMATION_DURATION_STAGGER);
		yield return StartCoroutine(Move(unit.transform, origin, ZenvonixConstants.ANIMATION_DURATION_MOVE));
	}

	/// <summary>
	/// Plays the unit's death: CharacterDied is raised, its bar goes, it fades out over
	/// ZenvonixConstants.ANIMATION_DURATION_DEAD and its sprite is then shrunk to nothing, the way
	/// the unit hides an empty slot (Revive and InitCharacter show it again). A unit already dying
	/// or hidden is not played twice.
	/// </summary>
	public Coroutine PlayDead(InGameCharacter unit)
	{
		Vector3 scale = unit.Sprite.scale;

		if (dying.Contains(unit) || scale.x == 0 && scale.y == 0)
			return StartCoroutine(Nothing());

		return StartCoroutine(Dying(unit));
	}

	private IEnumerator Nothing()
	{
		yield break;
	}

	private IEnumerator Dying(InGameCharacter unit)
	{
		dying.Add(unit);
		dyingCount++;
		isAnyoneKilled = true;

		if (CharacterDied != null)
			CharacterDied(unit);

		if (unit.HealthBar != null)
			unit.HealthBar.InstantHide();

		unit.PlayAnimation(ZenvonixConstants.ANIMATION_STAGGER);

		tk2dSprite sprite = unit.Sprite;
		Color color = sprite.color;
		float duration = ZenvonixConstants.ANIMATION_DURATION_DEAD;
		float t = 0;

		while (t < duration)
		{
			t += Time.deltaTime;

			Color faded = color;
			faded.a = color.a * (1f - Mathf.Clamp01(t / duration));
			sprite.color = faded;

			yield return null;
		}

		// The colour is restored on the hidden sprite, so a revived unit shows as before.
		sprite.scale = Vector3.zero;
		sprite.color = color;

		dying.Remove(unit);
		dyingCount--;
	}

	/// <summary>
	/// The impact sound of the user's hit kind (the same name as its hit splash).
	/// </summary>
	public void PlayHitSound(InGameCharacter user)
	{
		string sound;

		if (ZenvonixConstants.SPLASH_NAME.TryGetValue(user.BaseChar.ID, out sound))
			AzureSoundManager2D.PlaySFX(sound);
	}

	public void PlayGetHitSound(InGameCharacter target)
	{
		AzureSoundManager2D.PlaySFX(SFX_GET_HIT);
	}

	/// <summary>
	/// One unit hit by the weather, after delay: its text, its bars and ailments, then a stagger
	/// for duration (or, without knockBack, only a wait) and its death if the hit killed it.
	/// </summary>
	public IEnumerator PlayDamaged(InGameCharacter unit, string text, float duration, int index, float delay, bool knockBack)
	{
		yield return new WaitForSeconds(delay);

		ShowTextWithIndex(text, unit, index);
		unit.UpdateHealth();
		unit.UpdateAP();
		unit.ShowAilments();

		if (knockBack)
			yield return PlayStagger(unit, duration);
		else
			yield return new WaitForSeconds(duration);

		if (unit.IsDead)
			yield return PlayDead(unit);
		else
			unit.PlayAnimation(unit.IsStunned ? ZenvonixConstants.ANIMATION_STUN : ZenvonixConstants.ANIMATION_IDLE);
	}

	#endregion

	#region Battle results

	/// <summary>
	/// Plays a basic attack that was already resolved: a melee attacker dashes in, the attack
	/// lands (splash, critical, shake) or is evaded, the texts float, a counter strikes back, the
	/// dead fall, and the attacker returns.
	/// </summary>
	public void PlayBattleAnimation(AttackResult result)
	{
		isPlaying = true;
		isAnyoneKilled = false;
		StartCoroutine(PlayingAttack(result));
	}

	private IEnumerator PlayingAttack(AttackResult result)
	{
		InGameCharacter attacker = result.Attacker;
		InGameCharacter target = result.Target;
		InGameCharacter[] units = new InGameCharacter[] { attacker, target };

		HighlightUnits(units);
		ShowTargetsHealthbar(units);
		SetBlackout(true, ZenvonixConstants.HIGHLIGHT_DURATION);

		if (attacker.IsMelee)
		{
			AzureSoundManager2D.PlaySFX("Dash");
			yield return MoveUnitTo(attacker, target.transform.position + Vector3.back, true);
		}

		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[attacker.BaseChar.ID]);
		Coroutine attack = PlayUnitAnimation(attacker, ZenvonixConstants.ANIMATION_ATTACK);

		if (!attacker.IsMelee)
			yield return new WaitForSeconds(ZenvonixConstants.ANIMATION_DURATION_PROJECTILE);

		Coroutine stagger;

		if (result.IsHit)
		{
			if (Effects != null)
			{
				Effects.PlayModule(ZenvonixConstants.SPLASH_NAME[attacker.BaseChar.ID], new InGameCharacter[] { target }, false);

				if (result.IsCritical)
					Effects.PlayCritical(target.transform.position);
			}

			ShakeCamera(result.IsCritical ? 10 : 6, 0.2f, result.IsCritical ? 7f : 4f);
			PlayHitSound(attacker);
			PlayGetHitSound(target);
			stagger = PlayStagger(target, ZenvonixConstants.ANIMATION_DURATION_STAGGER);
		}
		else
		{
			stagger = PlayEvade(target);
		}

		ShowTextWithIndex(AttackText(result.IsHit, result.IsCritical, result.Damage), target, 0);
		target.UpdateHealth();
		target.UpdateAP();
		attacker.UpdateAP();
		target.ShowAilments();

		yield return attack;
		yield return stagger;

		if (result.IsCountered && !target.IsDead)
		{
			// The target strikes back where the attacker stands.
			AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[target.BaseChar.ID]);
			yield return PlayUnitAnimation(target, ZenvonixConstants.ANIMATION_ATTACK);

			PlayHitSound(target);
			PlayGetHitSound(attacker);
			ShowTextWithIndex(AttackText(true, false, result.CounterDamage), attacker, 1);
			attacker.UpdateHealth();
			yield return PlayStagger(attacker, ZenvonixConstants.ANIMATION_DURATION_STAGGER);
		}

		if (target.IsDead)
			PlayDead(target);
		else
			target.PlayAnimation(target.IsStunned ? ZenvonixConstants.ANIMATION_STUN : ZenvonixConstants.ANIMATION_IDLE);

		if (attacker.IsDead)
			PlayDead(attacker);

		while (IsShowingText || IsPlayingDead)
		{
			yield return null;
		}

		if (!attacker.IsDead)
		{
			if (attacker.IsMelee)
				yield return PlayMoveBack(attacker, true);
			else
				attacker.PlayIdleAnimation();

			attacker.BackToBattlePosition();

			while (attacker.IsMoving)
			{
				yield return null;
			}
		}

		yield return SetBlackout(false, ZenvonixConstants.HIGHLIGHT_DURATION);
		UnHighlightUnits();

		yield return new WaitForSeconds(ZenvonixConstants.ANIMATION_DURATION_AFTERATTACK);

		isPlaying = false;
	}

	/// <summary>
	/// The floating text of a blow: its damage in the damage colour, "CRITICAL" above a critical
	/// one, "MISS" for a miss.
	/// </summary>
	private static string AttackText(bool isHit, bool isCritical, int damage)
	{
		if (!isHit)
			return "MISS";

		string text = ZenvonixConstants.COLOR_RED + damage;

		if (isCritical)
			text = ZenvonixConstants.COLOR_YELLOW + "CRITICAL\n" + text;

		return text;
	}

	/// <summary>
	/// Plays a resolved skill through its effect module (the SkillAnimationModule of the skill's
	/// prefab).
	/// </summary>
	public void PlayBattleAnimation(SkillResult result)
	{
		isPlaying = true;
		isAnyoneKilled = false;
		StartCoroutine(PlayingSkill(result));
	}

	private IEnumerator PlayingSkill(SkillResult result)
	{
		if (Effects != null)
		{
			yield return Effects.PlaySkillModule(result);
		}

		while (IsShowingText || IsPlayingDead)
		{
			yield return null;
		}

		for (int i = 0; i < result.Targets.Length; i++)
		{
			if (result.IsAffectedBySkill[i] && result.Targets[i].IsDead)
				isAnyoneKilled = true;
		}

		isPlaying = false;
	}

	/// <summary>
	/// The poison tick of one side: each living poisoned unit loses
	/// ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN to _MAX health (the tick's damage is dealt
	/// here), shows it over the front slots, and dies if it ran out. IsAnyoneKilled tells whether
	/// it killed.
	/// </summary>
	public void PlayPoison(InGameCharacter[] units)
	{
		isPlaying = true;
		isAnyoneKilled = false;
		StartCoroutine(PlayingPoison(units));
	}

	private IEnumerator PlayingPoison(InGameCharacter[] units)
	{
		List<int> ticked = new List<int>();

		for (int i = 0; i < units.Length; i++)
		{
			InGameCharacter unit = units[i];

			if (!unit.IsExist || unit.IsDead || !unit.IsPoisoned)
				continue;

			ticked.Add(i);

			int damage = UnityEngine.Random.Range(ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN, ZenvonixConstants.AILMENTS_POISON_DAMAGE_MAX + 1);
			unit.ReduceHealth(damage);
			unit.UpdateHealth();

			// Reserve slots 4 and 5 lose health too, but they are hidden and get no text.
			if (i < 4 && unit.gameObject.activeInHierarchy)
			{
				ShowTextWithIndex(ZenvonixConstants.COLOR_RED + damage, unit, i);
				PlayStagger(unit, ZenvonixConstants.ANIMATION_DURATION_STAGGER);
			}
		}

		if (ticked.Count > 0)
		{
			yield return new WaitForSeconds(ZenvonixConstants.ANIMATION_DURATION_STAGGER);
		}

		for (int i = 0; i < ticked.Count; i++)
		{
			InGameCharacter unit = units[ticked[i]];

			if (unit.IsDead)
			{
				isAnyoneKilled = true;

				PlayDead(unit);
			}
			else if (unit.gameObject.activeInHierarchy)
			{
				unit.PlayAnimation(unit.IsStunned ? ZenvonixConstants.ANIMATION_STUN : ZenvonixConstants.ANIMATION_IDLE);
			}
		}

		while (IsShowingText || IsPlayingDead)
		{
			yield return null;
		}

		isPlaying = false;
	}

	/// <summary>
	/// Plays the weather that ApplyWeatherEffect resolved, through the weather's animation (the
	/// "Effects/" prefab named in ZenvonixConstants.WEATHER_EFFECT). Without one, each affected
	/// unit outside the reserve is still shown taking its hit.
	/// </summary>
	public void PlayWeatherAnimation(WeatherResult result)
	{
		isPlaying = true;
		isAnyoneKilled = result.killedUnits != null && result.killedUnits.Count > 0;
		StartCoroutine(PlayingWeather(result));
	}

	private IEnumerator PlayingWeather(WeatherResult result)
	{
		WeatherAnimation weather = GetWeatherAnimation(result.currentWeather);

		if (weather != null)
		{
			weather.Play(result);

			while (weather.IsPlaying)
			{
				yield return null;
			}
		}
		else
		{
			bool knockBack = result.currentWeather != (int)BattleWeather.WEATHER.SANDSTORM;

			for (int i = 0; i < result.affectedUnits.Count; i++)
			{
				InGameCharacter unit = result.affectedUnits[i];

				if (unit.Position.range != BattlePosition.RANGE.RESERVE)
					StartCoroutine(PlayDamaged(unit, result.text[unit], ZenvonixConstants.ANIMATION_DURATION_STAGGER, i, 0, knockBack));
			}

			yield return new WaitForSeconds(ZenvonixConstants.ANIMATION_DURATION_STAGGER);
		}

		while (IsShowingText || IsPlayingDead)
		{
			yield return null;
		}

		isPlaying = false;
	}

	private WeatherAnimation GetWeatherAnimation(int weather)
	{
		WeatherAnimation animation;

		if (weatherAnimations.TryGetValue(weather, out animation) && animation != null)
			return animation;

		string effectName;

		if (!ZenvonixConstants.WEATHER_EFFECT.TryGetValue(weather, out effectName))
			return null;

		GameObject prefab = Resources.Load("Effects/" + effectName) as GameObject;

		if (prefab == null)
			return null;

		GameObject copy = Instantiate(prefab);
		copy.name = prefab.name;
		animation = copy.GetComponent<WeatherAnimation>();
		weatherAnimations[weather] = animation;

		return animation;
	}

	/// <summary>
	/// Walks chars[i] to positions[i] (the AI's rearrangement, already decided), all at once.
	/// Ends when all have arrived.
	/// </summary>
	public Coroutine Organize(InGameCharacter[] chars, BattlePosition[] positions)
	{
		return StartCoroutine(Organizing(chars, positions));
	}

	private IEnumerator Organizing(InGameCharacter[] chars, BattlePosition[] positions)
	{
		List<Coroutine> moves = new List<Coroutine>();

		for (int i = 0; i < chars.Length && i < positions.Length; i++)
		{
			InGameCharacter unit = chars[i];

			if (unit == null || positions[i] == null)
				continue;

			if (unit.Position != positions[i])
				unit.Position = positions[i];

			if (!unit.IsExist || unit.IsDead)
				continue;

			// Reposition shows a unit coming out of the hidden reserve before it walks.
			moves.Add(StartCoroutine(unit.Reposition()));
		}

		for (int i = 0; i < moves.Count; i++)
		{
			yield return moves[i];
		}
	}

	#endregion
}
