/*
 * Loads a CSV unit table from Resources at Start into UnitDictionary and a list of unit names,
 * then on a context-menu command loads asset bundles one at a time and logs their contents. With
 * useFromUnitData set, each unit name picks a bundle file under AssetBundles and names the
 * GameObject taken from it; otherwise the single nameAsset bundle under StreamingAssets is used.
 * Loaded prefabs are instantiated and kept in listGO, and their tk2dSpriteAnimation components in
 * listTk2d.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestLoadAssetBundles : MonoBehaviour {

    public UnityEngine.Object[] objects;
	public string path;
	public string nameAsset;
	public List<string> listName;
	public List<tk2dSpriteAnimation> listTk2d;
	public List<GameObject > listGO ;
	/// <summary>
	/// Collections are created here so they exist before Start fills them; any list entries set in
	/// the Inspector are replaced.
	/// </summary>
	void Awake()
	{
	    UnitDictionary = new Dictionary<int, UnitData>();
		listName= new List<string>();
		listTk2d = new List<tk2dSpriteAnimation>();
		listGO = new List<GameObject>();
	}
	void Start()
	{
	    LoadUnitDB();
	}
	
	/// <summary>
	/// Stops a second menu call from starting another pass while one is still loading.
	/// </summary>
	bool isloading;
	[ContextMenu ("Load Assets")]
	void LoadAsset()
	{
	    if(isloading == false)
	    {
	        isloading = true;
	        StartCoroutine(WaitLoad());
	    }
	}
    
	IEnumerator WaitLoad()
	{
	    if(useFromUnitData == true)
	    {
	        // Each bundle finishes before the next starts because the inner coroutine is yielded;
	        // path and nameAsset are shared fields, so they are set before each call.
	        foreach(string name in listName)
	        {
	            nameAsset = name;
	            path = "file:///" + Application.dataPath + "/AssetBundles/" + name + ".unity3d";
	            yield return StartCoroutine(LoadBundlesAsset(name));
	        }
	    }
	    else
	    {
	        path = "file:///" + Application.dataPath + "/StreamingAssets/" + nameAsset + ".unity3d";
	        yield return StartCoroutine(LoadBundlesAsset(nameAsset ));
	        
	    }
	    isloading  =false;
	}
	
	/// <summary>
	/// Reads the URL from the path field rather than a parameter, so path must be set first;
	/// loading with version 1 reuses a cached copy of the same URL on later runs.
	/// </summary>
	private  IEnumerator LoadBundlesAsset(string  assetName)
	{
		// Start a download of the given URL
		using (WWW www = WWW.LoadFromCacheOrDownload (path ,1)) {

			// Wait for download to complete
			while (!www.isDone) 
			{
				yield return null;
			}
			yield return www;

			// On a download error only this bundle is abandoned, and WaitLoad moves on to the next
			// name.
			if (!string.IsNullOrEmpty  (www.error)) 
			{
			    Debug.LogError ("Error " + www.error);
			    yield break;
			}
			else
			{
			    Debug.Log ("Success Load") ;
			}
			
			// Get the asset bundle
			AssetBundle assetBundle = www.assetBundle ;
			// The bundle must contain a GameObject named exactly like the unit; without one the
			// bundle is let go and the load ends.
			GameObject go = assetBundle.LoadAsset (assetName  ,typeof(GameObject)) as GameObject ;
			if (go == null)
			{
			    assetBundle.Unload (false);
			    yield break;
			}
			listGO.Add ( go );
			
			// A copy is placed in the scene while the prefab itself stays in listGO.
			Instantiate(go);
			
			tk2dSpriteAnimation tk = go.GetComponent <tk2dSpriteAnimation >();
			if(tk!= null)
			{
			    listTk2d.Add (tk);
			}
			else
			{
			    print ("TK NULL");
			}
			

			Debug.Log ("asset bundle " + assetBundle);

			// extract all assets
			objects = assetBundle.LoadAllAssets ();

			Debug.Log ("AllAssets Length: " +  objects.Length );
			// print all assets
			foreach (var v in objects ) 
			{
				Debug.Log ("data in objects = " + v.name + " / Type = " + v.GetType () );
			}

			// unload assetbundle
			assetBundle.Unload (false );
		}
		print ("--------------------------------");
		print ("--------------------------------");
		print ("--------------------------------");
	}
	[ContextMenu ("clean")]
	void  CleanCache()
	{
	    // Empties Unity's bundle cache so the next load downloads again instead of reusing the
	    // version 1 copy.
	    Caching.CleanCache ();
	}
	void LoadUnitDB()
	{
		var textasset = Resources.Load ("Data/DB - UnitDB") as TextAsset;
		// Splits on newline only; a trailing carriage return stays on each row's last field, which
		// int.Parse accepts as trailing white space.
		var datas = textasset.text.Split ("\n" [0]);
		// Row 0 is skipped as a header; each later row needs at least 15 comma-separated fields,
		// and a missing or non-numeric field throws.
		for(int i =1; i < datas.Length ; ++i)
		{
			// 0 = ID 
			// 1 = alias // 
			// 2 = HP Lv | HP MAX 
			// 3 = AP Lv | AP MAX 
			// 4 = DMG Lv 1 | DMG Max
			// 5 = ACC Lv 1 | ACC Max
			// 6 = EVA Lv 1 | EVA Max 
			// 7 = CritRate Lv 1 | CritRate Max
			// 8 = CritDMG Lv 1 | CritDMG Max
			// 9 = TYPE 
			// 10 = Skill 1 ID
			// 11 = Skill 2 ID
			// 12 = Category
			// 13 = AP Regen
			// 14 = Deploy Cost
			
			var splitter = datas [i].Split ("," [0]);
			var UID = int.Parse (splitter [0]);
			
			UnitData unitData = new UnitData ();
			unitData.ID = UID;
			unitData.Name = splitter [1];
			unitData.Type = int.Parse (splitter [9]);
			unitData.Skill1 = int.Parse (splitter [10]);
			unitData.Skill2 = int.Parse (splitter [11]);
			unitData.Category  = int.Parse (splitter [12]);
			unitData.APRegen = int.Parse (splitter[13]);
			unitData.DeployCost  = int.Parse (splitter [14]);

			// Stat cells hold '|'-separated values parsed in order into an array of that length,
			// so '100|500' gives [100, 500].
			var splitter_hp = splitter[2].Split ("|"[0]);
			int[] num_hp =new int[splitter_hp.Length];
			for(int j= 0 ; j < num_hp.Length; ++j)
			{
				num_hp[j] = int.Parse (splitter_hp [j]);
			}
			unitData.HP = num_hp;

			
			
			var splitter_ap = splitter[3].Split ("|"[0]);
			int[] num_ap =new int[splitter_ap.Length];
			for(int j= 0 ; j < num_ap.Length; ++j)
			{
				num_ap[j] = int.Parse (splitter_ap [j]);
			}
			unitData.AP = num_ap;

			
			
			var splitter_dmg = splitter[4].Split ("|"[0]);
			float[] num_dmg =new float[splitter_dmg.Length];
			for(int j= 0 ; j < num_dmg.Length; ++j)
			{
				num_dmg[j] = float.Parse (splitter_dmg [j]);
			}
			unitData.DMG = num_dmg;

			
			
			var splitter_acc = splitter[5].Split ("|"[0]);
			float[] num_acc =new float[splitter_acc.Length];
			for(int j= 0 ; j < num_acc.Length; ++j)
			{
				num_acc[j] = float.Parse (splitter_acc [j]);
			}
			unitData.Acc = num_acc;

			
			
			var splitter_eva = splitter[6].Split ("|"[0]);
			float[] num_eva =new float[splitter_eva.Length];
			for(int j= 0 ; j < num_eva.Length; ++j)
			{
				num_eva[j] = float.Parse (splitter_eva [j]);
			}
			unitData.Eva = num_eva;

			
			
			var splitter_critrate = splitter[7].Split ("|"[0]);
			float[] num_critrate =new float[splitter_critrate.Length];
			for(int j= 0 ; j < num_critrate.Length; ++j)
			{
				num_critrate[j] = float.Parse (splitter_critrate [j]);
			}
			unitData.CritRate = num_critrate;

			
			
			var splitter_critdmg = splitter[8].Split ("|"[0]);
			float[] num_critdmg =new float[splitter_critdmg.Length];
			for(int j= 0 ; j < num_critdmg.Length; ++j)
			{
				// Stored as the extra over 100%: a cell of 150 becomes 150 / 100 - 1 = 0.5.
				num_critdmg[j] = (float.Parse (splitter_critdmg [j]) / 100f  - 1f );
			}
			unitData.CritDMG = num_critdmg;
			
			// A repeated ID throws here, which ends the load with only the earlier rows added.
			UnitDictionary.Add (unitData.ID , unitData);
		}
		
		Resources.UnloadAsset (textasset );
		GetNameUnit ();
	}
	void GetNameUnit()
	{
	    // Names follow the dictionary's enumeration order, which WaitLoad then uses as the bundle
	    // load order.
	    foreach(UnitData unit in UnitDictionary.Values)
	    {
	        listName.Add (unit.Name );
	    }
	}
	public bool useFromUnitData = true;
	public Dictionary<int, UnitData > UnitDictionary;
}
