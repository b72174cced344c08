/*
 * Holds one map fortress: owner, level, type, riot timer and a fixed-length list of unit slots,
 * keeping its sprite, riot icon and weather particles in step with that state. Income is looked up
 * from type and level, so Level, IsCapital and Parse refresh it. ToString and Parse turn the state
 * into a '#'-separated record and back. The white-flash coroutines share one isUpgrading flag, so
 * only one flash runs at a time. Events report unit, owner, sprite and level changes to listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("World/Fortress")]
[ExecuteInEditMode]
public class Fortress : MonoBehaviour {

	public string fortName;
	public Fortress[] neighbors;
	public ZenvonixConstants.REGION region = ZenvonixConstants.REGION.GRASSLAND;
	public FORTRESS_TYPE type;
	public int difficulty;
	
	Resource income;
	ParticleSystem particle;
	List<Character> units;
	int capacity = ZenvonixConstants.FORTRESS_CAPACITY;
	int level;
	/// <summary>
	/// The level the sprite has reached; PlayUpgradeAnimation advances it one step per call, apart
	/// from level.
	/// </summary>
	int lastLevel;
	int owner;
	bool isCapital;
	bool isScouted;
	/// <summary>
	/// Remaining riot turns; zero means no riot.
	/// </summary>
	int riotDur;
	
	public tk2dTextMesh text;
	public tk2dSprite sprite;
	bool isUpgrading;
	
	public event System.Action<Fortress> FortressUpdated;
	public static event System.Action<Fortress> FortressUpgraded;
	public System.Action<int> RulerChanged;
	public System.Action<List<Character>> UnitChanged;
	
	/// <summary>
	/// Shared by all fortresses and found in Start if still unset.
	/// </summary>
	public static WorldController world;

	public bool IsCapital {
		get {
			return isCapital;
		}
		set {
			isCapital = value;
			UpdateIncome();
		}
	}
	
	public bool IsScouted {
		get {
			return isScouted;
		}
		set {
			isScouted = value;
		}
	}
	
	public bool IsRioted {
		get {
			return riotDur > 0;
		}
	}
	
	public void SetRiot (int dur) {
		riotDur = dur;
	}
	
	/// <summary>
	/// Clamped at zero, so progressing an ended riot keeps it ended.
	/// </summary>
	public void ProgressRiot () {
		riotDur --;
		if (riotDur < 0) {
			riotDur = 0;
		}
	}
	
	public void StopRiot () {
		riotDur = 0;
	}
	
	public string CastleName {
		get {
			string name = "Fortress";
			switch (type) {
				case FORTRESS_TYPE.GOLD:
					name = "Gold Fortress";
					break;
				case FORTRESS_TYPE.STONE:
					name = "Stone Fortress";
					break;
				case FORTRESS_TYPE.SPECIAL:
					name = "Rune Fortress";
					break;
				case FORTRESS_TYPE.CAPITAL:
					name = "Capital";
					break;
				case FORTRESS_TYPE.STRONGHOLD:
					name = "Stronghold";
					break;
			}
			return name;
		}
	}
	
	public int Capacity { get { return capacity; } }
	
	/// <summary>
	/// Sums DeployCost over filled slots; an empty fortress returns 0.
	/// </summary>
	public int CurrentCapacity {
		get {
			int cost = 0;
			for (int i=0; i<units.Count; i++) {
				if (units[i]!=null) {
					cost += units[i].DeployCost;
				}
			}
			return cost;
		}
	}

	
	// Fort Usage
	#region Fortress Static
	static GameObject riotPrefab;
	GameObject riot;
	
	/// <summary>
	/// ResetUnits creates every MAX_UNIT_FORMATION slot before anything indexes them; the static
	/// riot prefab is loaded by the first fortress to wake.
	/// </summary>
	void Awake () {
		ResetUnits();
		Level = 1;
		lastLevel = 1;
		if (riotPrefab==null) {
			riotPrefab = Resources.Load<GameObject>("Prefabs/ReductionIcon");
			Resources.UnloadUnusedAssets();
		}
	}
	
	void ResetUnits () {
		if (units != null) {
			units.Clear();
		} else {
			units = new List<Character> (ZenvonixConstants.MAX_UNIT_FORMATION);
		}
		for (int i=0; i<ZenvonixConstants.MAX_UNIT_FORMATION; i++) {
			units.Add(null);
		}
	}
	
	
	void Start () {
		// The particle prefab is picked by appending the region's integer value to the path.
		GameObject weatherParticle = Instantiate (Resources.Load("Prefabs/WeatherParticles/WeatherParticle" + Region)) as GameObject;
		particle = weatherParticle.GetComponent<ParticleSystem>();
		particle.transform.parent = transform;
		particle.transform.localPosition = new Vector3(0,0,-1);
		Resources.UnloadUnusedAssets();
		
		riot = Instantiate(riotPrefab);
		riot.transform.parent = transform;
		riot.transform.localPosition = Vector3.zero;
		riot.SetActive(false);
		GetComponent<Renderer>().sharedMaterial.renderQueue = GetComponent<Renderer>().sharedMaterial.shader.renderQueue;
		
		if (text) {
			text.text = fortName;
		}
		
		UpdateSprite();
		
		if (!world) {
			world = FindObjectOfType<WorldController>();
		}
		
		ClockController.WeatherChanged += UpdateParticle;
	}
	
	void OnDestroy () {
		ClockController.WeatherChanged-=UpdateParticle;
	}
	
	public void UpdateParticle (int currentWeather) {
		// Particles run only while the weather value equals this fortress's region value.
		if (currentWeather == Region) {
			particle.gameObject.SetActive(true);
			particle.Play();
		} else {
			particle.Stop();
			particle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws the sprite for the current level, shows the riot icon while a riot lasts, then
	/// raises FortressUpdated.
	/// </summary>
	public void UpdateSprite () {
		UpdateSprite (level);
		riot.SetActive(IsRioted);
		if (FortressUpdated != null) {
		FortressUpdated(this);
		}
	}
	
	void UpdateSprite (int lvl) {
		sprite.SetSprite(ZenvonixConstants.FORTRESS_SPRITE_NAMES[type][lvl]);
	}
	
	/// <summary>
	/// Ramps _Whiteness to 1 over 0.33 seconds, swaps to the next level's sprite while fully white,
	/// holds 0.5 seconds, then ramps back. Writing through renderer.material makes a per-object
	/// copy, so the stored shared material is put back at the end. A call made during another flash
	/// ends at once.
	/// </summary>
	IEnumerator PlayUpgradeAnimation () {
		if (!isUpgrading) {
			isUpgrading = true;
			float t = 0;
			float duration = 0.33f;
			var defaultMat = GetComponent<Renderer>().sharedMaterial;
			int whiteness = Shader.PropertyToID("_Whiteness");
			while (t<duration) {
				t+=Time.deltaTime;
				if (t>duration) {
					t = duration;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			lastLevel++;
			UpdateSprite (lastLevel);
			GetComponent<Renderer>().material.SetFloat(whiteness, 1);
			yield return new WaitForSeconds (0.5f);
			while (t>0) {
				t-=Time.deltaTime;
				if (t<0) {
					t=0;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			UpdateSprite(lastLevel);
			GetComponent<Renderer>().material = defaultMat;
			isUpgrading = false;
		}
	}
	
	/// <summary>
	/// Same flash as the upgrade, but redraws the sprite for the current type and level instead of
	/// stepping lastLevel.
	/// </summary>
	IEnumerator PlayTransformAnimation () {
		if (!isUpgrading) {
			isUpgrading = true;
			float t = 0;
			float duration = 0.33f;
			var defaultMat = GetComponent<Renderer>().sharedMaterial;
			int whiteness = Shader.PropertyToID("_Whiteness");
			while (t<duration) {
				t+=Time.deltaTime;
				if (t>duration) {
					t = duration;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			UpdateSprite();
			GetComponent<Renderer>().material.SetFloat(whiteness, 1);
			yield return new WaitForSeconds (0.5f);
			while (t>0) {
				t-=Time.deltaTime;
				if (t<0) {
					t=0;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			GetComponent<Renderer>().material = defaultMat;
			isUpgrading = false;
		}

	}
	
	/// <summary>
	/// Half of dur ramps up and half ramps down with no hold; BlinkWhite() passes 0.5, so 0.25
	/// seconds each way.
	/// </summary>
	IEnumerator PlayBlinkWhite (float dur, bool sound) {
		if (!isUpgrading) {
			isUpgrading = true;
			
			float t = 0;
			float duration = dur*0.5f;
			var defaultMat = GetComponent<Renderer>().sharedMaterial;
			int whiteness = Shader.PropertyToID("_Whiteness");
			if (sound) {
				AzureSoundManager2D.PlaySFX("sword-click");
			}
			while (t<duration) {
				t+=Time.deltaTime;
				if (t>duration) {
					t = duration;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			GetComponent<Renderer>().material.SetFloat(whiteness, 1);
			while (t>0) {
				t-=Time.deltaTime;
				if (t<0) {
					t=0;
				}
				GetComponent<Renderer>().material.SetFloat(whiteness, (t/duration));
				yield return null;
			}
			GetComponent<Renderer>().material = defaultMat;
			isUpgrading = false;
		}
	}
	
	#endregion
	
	#region Fortress Properties
	/// <summary>
	/// Raises RulerChanged on every set, even with an unchanged value. Owner 1 is the player; ruler
	/// lookups use Owner-1.
	/// </summary>
	public int Owner {
		get {
			return owner;
		}
		set {
			owner = value;
			if (RulerChanged != null) {
				RulerChanged(owner);
			}
		}
	}
	
	public bool IsOwnedBy (int rulerID) {
		return owner == rulerID;
	}
	
	public bool IsOwnedByPlayer {
		get {
			return owner == 1;
		}
	}
	
	public bool IsEmpty {
		get {
			bool isEmpty = true;
			for (int i=0; i<units.Count; i++) {
				if (units[i]!=null) {
					isEmpty = false;
					break;
				}
			}
			return isEmpty;
		}
	}
	
	public int Region {
		get {
			return (int)region;
		}
	}
	
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
			UpdateIncome ();
		}
	}
	
	public Resource Income {
		get {
			return income;
		}
	}
	
	public Resource NextIncome {
		get {
			return ZenvonixConstants.FORTRESS_INCOME[type][level+1];
		}
	}
	
	/// <summary>
	/// The setter keeps the given list itself and raises UnitChanged; the slot count then follows
	/// that list.
	/// </summary>
	public List<Character> Units {
		get {
			return units;
		}
		set {
			units = value;
			if (UnitChanged != null) {
				UnitChanged(units);
			}
		}
	}
	
	void UpdateIncome  () {
		income = ZenvonixConstants.FORTRESS_INCOME[type][level];
	}
	#endregion
	
	/// <summary>
	/// Empty slots still get a separator so slot positions survive; three slots with only the
	/// middle one filled give "&lt;/ch&gt;X&lt;/ch&gt;", X being that unit's text. Then level,
	/// owner, isCapital, the type's integer value, isScouted and riotDur follow, each after a '#'.
	/// </summary>
	public override string ToString() {
		string separator = "</ch>";
		string unitData = string.Empty;
		for (int i=0; i<units.Count; i++) {
			if (units[i] != null) {
				unitData = unitData + units[i].ToString() + (i == units.Count-1 ? string.Empty : separator); 
			} else {
				unitData += (i == units.Count -1 ? string.Empty : separator);
			}
		}
		string dataString = unitData + '#' 
						  + level + '#' 
						  + owner + '#'	
						  + isCapital + '#'
						  + (int)type + '#'
						  + isScouted + '#'
						  + riotDur;
		return dataString;
	}
	
	/// <summary>
	/// Fields 5 and 6 may be absent and default to not scouted and no riot. Level is set before
	/// type, so income is recomputed at the end with the right type; lastLevel is synced so no
	/// upgrade step is pending.
	/// </summary>
	public static void Parse (string data, Fortress fort) {
		string[] parts = data.Split('#');
		string[] unitDatas = parts[0].Split (Tag.CharacterSeparator, System.StringSplitOptions.None);
		fort.ResetUnits();
		for (int i=0; i<unitDatas.Length; i++) {
			Character chr = Character.Parse(unitDatas[i]);
			if (chr!=null) {
				fort.units[i] = chr;
			}
		}
		fort.Level = int.Parse (parts[1]);
		fort.lastLevel = fort.Level;
		fort.Owner = int.Parse (parts[2]);
		fort.isCapital = bool.Parse(parts[3]);
		fort.type = (FORTRESS_TYPE) int.Parse (parts[4]);
		fort.isScouted = parts.Length > 5 ? bool.Parse(parts[5]) : false;
		fort.riotDur = parts.Length > 6 ? int.Parse(parts[6]) : 0;
		fort.UpdateIncome();
		fort.UpdateSprite();
	}
	
	#region Fortress Logic
	/// <summary>
	/// Sets z to -30 when highlighted and back to 0 otherwise.
	/// </summary>
	public void Highlight (bool yes) {
		Vector3 pos = transform.position;
		pos.z = yes ? -30 : 0;
		transform.position = pos;
	}
	
	public void AssignUnit (Character chara, int index) {
		units[index] = chara;
			if (UnitChanged != null) {
				UnitChanged(units);
			}
	}
	
	public void AssignUnitNoUpdate (Character chara, int index) {
		units[index] = chara;
	}
	
	/// <summary>
	/// Free capacity must cover the cost: capacity 10 with 7 used accepts a cost of 3 but not 4.
	/// </summary>
	public bool TryAssignUnit (Character chara, int index) {
		if ((capacity - CurrentCapacity) >= chara.DeployCost) {
			AssignUnit(chara, index);
			return true;
		}
		return false;
	}
	
	public void ClearUnits (bool updateFlag) {
		for (int i=0; i<units.Count; i++) {
			units[i]=null;
		}
		if (updateFlag) {
			if (UnitChanged!=null) {
				UnitChanged (units);
			}
		}
	}
	
	/// <summary>
	/// Fills each empty slot among the first four with the first filled slot two, four and so on
	/// places further, keeping index parity; with slots 0 and 2 empty and 4 filled, slot 0 takes
	/// the unit from 4. Needs at least four slots.
	/// </summary>
	public void OrganizeUnits () {
		int check = 4;
		for (int i=0; i<check; i++) {
			
			if (units[i]==null) {
				for (int j=i+2; j<units.Count; j+=2) {
					if (units[j] != null) {
						Character chr = units[i];
						units[i] = units[j];
						units[j] = chr;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Empties every hero slot and compacts the rest, without raising UnitChanged.
	/// </summary>
	public void RemoveHeroes () {
		bool updateUI = false;
		for (int i=0; i<units.Count; i++) {
			if (units[i]!=null && units[i].IsHero) {
				units[i] = null;
				updateUI = true;
			}
		}
		if (updateUI) {
			OrganizeUnits ();
		}
	}
	
	#endregion
	
	#region upgrade
	
	/// <summary>
	/// Maxed once level reaches the count of cost entries for the type; with three entries, level 3
	/// is maxed.
	/// </summary>
	public bool IsLevelMaxed () {
		return level >= ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[type].Length;
	}
	
	/// <summary>
	/// Capitals count as connected; otherwise the owning ruler decides, and with no ruler found the
	/// answer is false.
	/// </summary>
	public bool IsConnected () {
		if (isCapital) {
			return true;
		}
		Ruler owner = world.GetRuler (Owner-1);
		if (owner != null) {
			return owner.IsConnected(this);
		}
		return false;
	}
	
	/// <summary>
	/// Returns 9999 gold and 9999 stone once no further level exists.
	/// </summary>
	public Resource GetLevelUpCost () {
		if (ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[type].Length <= level) {
			return new Resource (9999, 9999);
		}
		return ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[type][level];
	}
	
	public void LevelUp () {
		Level++;
		if (FortressUpgraded != null) {
			FortressUpgraded (this);
		}
	}
	
	public Coroutine AnimateUpgrade () {
		return StartCoroutine (PlayUpgradeAnimation());
	}
	
	public Coroutine BlinkWhite () {
		return StartCoroutine (PlayBlinkWhite (0.5f, true));
	}
	
	public Coroutine BlinkWhite (float dur) {
		return StartCoroutine (PlayBlinkWhite (dur, false));
	}
	
	public Coroutine BlinkTransform () {
		return StartCoroutine (PlayTransformAnimation());
	}
	
	public void Squish () {
		AzureScaleTweenerHelper.TweenScale(transform);
	}
	#endregion
	
	public int GetNeighborCount () {
		return neighbors.Length;
	}
	
	public int GetNeighborCount (int rulerID) {
		int count = 0;
		for (int i=0; i<neighbors.Length; i++) {
			if (neighbors[i].IsOwnedBy(rulerID)) {
				count ++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// Returns every neighbor whose owner differs from this one's, in neighbor order.
	/// </summary>
	public List<Fortress> GetEnemyNeighbors () {
		List<Fortress> enemyNeighbors = new List<Fortress>();
		
		for (int j=0; j<neighbors.Length; j++) {
			if (!neighbors[j].IsOwnedBy(owner)) {
				enemyNeighbors.Add (neighbors[j]);
			}
		}
		return enemyNeighbors;
	}
}
