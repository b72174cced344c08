/*
 * Preloads effect prefabs from Resources as inactive instances keyed by effect name, and rebuilds
 * the whole set at Start and whenever InGameInputController raises UnitsChanged. The keys cover
 * the fixed effects, each item's effect, and, for every existing character, its splash effect and
 * skill effects, with an "R" suffix on enemy skills. The Play methods place a cached instance,
 * activate it and start a coroutine that deactivates it once its particles stop, then return the
 * particle duration. PlaySkillModule instead drives a SkillAnimationModule until it stops. Each
 * key has a single shared instance, so playing a key again reuses the same object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameEffectsModule : MonoBehaviour
{
	/// <summary>
	/// Maps an effect name, with any "R" suffix, to its one inactive instance; it is created in
	/// Start, and InitModules fills it.
	/// </summary>
	private Dictionary<string, GameObject> EffectModules;
	public InGameCharacter[] characters;

	private void OnDestroy()
	{
		InGameInputController.UnitsChanged -= HandleUnitsChanged;	
	}

	private void Start()
	{
		EffectModules = new Dictionary<string, GameObject>();

		InitModules();

		// The handler is subscribed after the first build, and OnDestroy removes it from the
		// static event.
		InGameInputController.UnitsChanged += HandleUnitsChanged;
	}

	void HandleUnitsChanged ()
	{
		InitModules();
	}

  	private void ClearModule()
	{
		if(EffectModules.Count > 0)
		{
			foreach(GameObject module in EffectModules.Values)
			{
				Destroy(module);
			}
			// The dictionary is cleared after destroying the instances, so the next InitModules
			// creates all of them again.
			EffectModules.Clear ();
		}
	}

	private void InitModules()
	{
		ClearModule();
		// Add DefaultEffect
		AddModule (ZenvonixConstants.ANIMATION_EFFECT_CRITICAL);
		AddModule (ZenvonixConstants.ANIMATION_EFFECT_CHARGE);
		AddModule (ZenvonixConstants.ANIMATION_EFFECT_DUST);
		AddModule (ZenvonixConstants.ANIMATION_EFFECT_DUST_BACK);
		// Add ItemEffects
		foreach (ItemData itemData in ZenvonixData.ItemDictionary.Values)
		{
			AddModule(itemData.EffectName);
		}
		// HitEffect & SkillEffects
		for(int i=0;i<characters.Length;i++)
		{
			if (!characters[i].IsExist)
				continue;

			AddModule(ZenvonixConstants.SPLASH_NAME[characters[i].BaseChar.ID]);
			// Enemy skills use the mirrored variant, e.g. skill "Fire" on an enemy gives the key
			// "FireR".
			string suffix = characters[i].isEnemy ? "R" : string.Empty;
			if (characters[i].Skill1 > 0)
				AddModule(ZenvonixData.SkillDictionary[characters[i].Skill1].Name + suffix);
			if (characters[i].Skill2 > 0)
				AddModule(ZenvonixData.SkillDictionary[characters[i].Skill2].Name + suffix);
		}

		// Runs after the old instances are destroyed, so prefabs that are no longer referenced can
		// be released.
		Resources.UnloadUnusedAssets ();
	}
	private void AddModule(string effectName)
	{
		// A name already present, such as a skill shared by two characters, is loaded only once.
		if(!EffectModules.ContainsKey(effectName))
		{
			Debug.Log("Added module: " + effectName);
			GameObject prefab = Resources.Load("Effects/" + effectName) as GameObject;
			if(prefab == null)
			{
				// The fallback drops the last character, so "FireR" loads "Effects/Fire" when no
				// mirrored prefab exists, and the instance is still stored under "FireR".
				prefab = Resources.Load ("Effects/" + effectName.Substring (0, effectName.Length - 1)) as GameObject;
			}
			GameObject copy = Instantiate(prefab);
			copy.name = prefab.name;
			copy.SetActive(false);
			EffectModules.Add(effectName, copy);
		}
	}
	public float PlayModule(string moduleName, InGameCharacter[] targets, bool reversed) //Used for Particle Effects (Mainly Skills)
	{
		GameObject module = EffectModules[moduleName + (reversed ? "R" : string.Empty)];

		Vector3 offset = new Vector3(0, 0, -50);
		
		Vector3 totalPos = Vector3.zero;
		
		// With three or more targets the effect sits at their average position and living targets
		// refresh health and AP; with fewer it sits on targets[0].
		if(targets.Length > 2)
		{
			for(int i=0;i<targets.Length;i++)
			{
				totalPos += targets[i].transform.position;

				if(!targets[i].IsDead)
				{
					targets[i].UpdateHealth();
					targets[i].UpdateAP();
				}
			}
			
			// Targets at x 0, 3 and 6 give x 3 before the z offset of -50 is added.
			totalPos /= targets.Length;
			
			totalPos += offset;
			
			module.transform.position = totalPos;
		}
		else
		{
			module.transform.position = targets[0].transform.position + offset;
		}

		StartCoroutine (PlayAndDeactivate (module.GetComponent<ParticleSystem> ()));
		return module.GetComponent<ParticleSystem> ().duration;
	}
	public float PlayDust(InGameCharacter chara, bool backward)
	{
		GameObject module = EffectModules [backward ? ZenvonixConstants.ANIMATION_EFFECT_DUST_BACK : ZenvonixConstants.ANIMATION_EFFECT_DUST];
		module.transform.position = chara.transform.position;
		// Parenting makes the dust follow the character, and it stays parented after playback.
		module.transform.parent = chara.transform;
		StartCoroutine (PlayAndDeactivate (module.GetComponent<ParticleSystem> ()));
		return module.GetComponent<ParticleSystem> ().duration;
	}
	public float PlayModule(string moduleName, Vector3 pos) //Used for Superparts & Core Changes & Practically for everything else.
	{
		GameObject module = EffectModules [moduleName];
		pos.z += -50;
		module.transform.position = pos;
		StartCoroutine (PlayAndDeactivate (module.GetComponent<ParticleSystem> ()));
		return module.GetComponent<ParticleSystem> ().duration;
	}
	public float GetModuleDuration(string moduleName)
	{
		return EffectModules [moduleName].GetComponent<ParticleSystem> ().duration;
	}
	public void PlayCritical(Vector3 pos)
	{
		this.PlayModule (ZenvonixConstants.ANIMATION_EFFECT_CRITICAL, pos);
	}
	private IEnumerator PlayAndDeactivate(ParticleSystem module)
	{
		module.gameObject.SetActive(true);
		module.Play ();
		// The check runs once per frame, and the object is deactivated only after playback ends,
		// ready for the next Play.
		while (module.isPlaying)
			yield return null;
		module.Stop ();
		module.gameObject.SetActive (false);
	}
	
	public Coroutine PlaySkillModule(SkillResult skill)
	{
		return this.StartCoroutine (StartPlayingSkillModule (skill));
	}
	private IEnumerator StartPlayingSkillModule(SkillResult skill)
	{

		string moduleName = skill.SkillName + (skill.User.isEnemy ? "R" : string.Empty);
		moduleName = EffectModules.ContainsKey (moduleName) ? moduleName : skill.SkillName; //Two way effects
		GameObject moduleObject = EffectModules [moduleName];
		moduleObject.SetActive (true);
		SkillAnimationModule module = moduleObject.GetComponent<SkillAnimationModule> ();
		module.AssignSkill (skill);
		module.Play ();
		// Polling runs every 0.1 s, and a caller can yield on the Coroutine from PlaySkillModule
		// to wait for the skill animation.
		while (module.IsPlaying)
			yield return new WaitForSeconds (0.1f);
		
		moduleObject.SetActive (false);
		yield return null;
	}
}
