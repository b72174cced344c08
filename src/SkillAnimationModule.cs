using UnityEngine;

/// <summary>
/// Base of the skill cast animations on the "Effects/&lt;SkillName&gt;[R]" prefabs. InGameEffectsModule
/// pools one instance per skill, hands it the resolved skill through AssignSkill, calls Play and
/// polls IsPlaying until the subclass's sequence has ended.
/// </summary>
public abstract class SkillAnimationModule : MonoBehaviour
{
	/// <summary>
	/// Set by the subclass for the whole sequence; a Play while it is true is ignored.
	/// </summary>
	protected bool isPlaying;

	/// <summary>
	/// The skill being shown: user, targets, texts, hits, as SkillResolver produced them.
	/// </summary>
	protected SkillResult skill;

	/// <summary>
	/// The scene's battle animation controller, found on the first Start.
	/// </summary>
	protected BattleAnimationController battleAnim;

	private bool isPrepared;

	public bool IsPlaying
	{
		get { return isPlaying; }
	}

	public void AssignSkill(SkillResult skill)
	{
		this.skill = skill;
	}

	/// <summary>
	/// Subclasses call it at the start of their sequence, since Play usually runs before the
	/// engine's own Start; calling it again (or the engine calling it later) changes nothing.
	/// The first call finds the controller and stops every particle system of the prefab, so none
	/// shows before the sequence plays it.
	/// </summary>
	protected virtual void Start()
	{
		if (battleAnim == null)
		{
			battleAnim = FindObjectOfType<BattleAnimationController>();
		}

		if (isPrepared)
			return;

		isPrepared = true;

		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Stop();
		}
	}

	/// <summary>
	/// Starts the cast sequence for the assigned skill.
	/// </summary>
	public abstract void Play();
}
