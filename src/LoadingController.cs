/*
 * Runs a persistent loading screen that covers scene changes with a fade, a progress bar, a tip
 * and an animated character. LoadLevel starts one loading coroutine at a time. It fades the screen
 * in, loads the scene asynchronously, waits one second and then for every coroutine queued through
 * WaitFor, and finally fades out. During each load it also prepares a character animation that a
 * later screen can show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Loading controller.
/// Controls the loading screen animation
/// Don't destroy this
/// </summary>
[AddComponentMenu("Bridge/LoadingController")]
public class LoadingController : MonoBehaviour {
	private static LoadingController instance;
	public GameObject LoadingRoot;
	private float dur = 0.5f;
	/// <summary>
	/// Holds the coroutines the loader waits on before fading out. WaitFor adds to this list, and
	/// Wait empties it in order.
	/// </summary>
	private List<Coroutine> routines;
	private bool isLoading;
	public UILabel tipsText;
	public UIPanel panel;
	float t = 0f;
	public GameObject background;
	public GameObject tipsBox;
	public UISprite progressBar;
	public	tk2dSpriteAnimator characterSprite;
	public	tk2dSpriteAnimation dummy;
	public	Shader defaultShader;
	AzureAdMobAds admob;
	public tk2dSpriteAnimator dum;

	public static event System.Action<bool>	LoadingStarted;
	public static bool IsLoading
	{
		get
		{
			return Instance.isLoading;
		}
	}

	void Awake()
	{
		if( !instance )
		{
			instance = this;
			routines = new List<Coroutine>();
			DontDestroyOnLoad(this.gameObject);
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		}
		else if( instance != this )
		{
			Destroy(this.gameObject);	
		}



	}

	void Start()
	{

		admob = FindObjectOfType<AzureAdMobAds>();
	}

	public static void CheckInstance()
	{
		if( instance == null )
		{
			// This does not assign instance itself. The prefab's LoadingController sets it in its
			// own Awake, so the prefab must carry one.
			GameObject loading = Instantiate( Resources.Load("Prefabs/_Loading", typeof(GameObject)) ) as GameObject;
			loading.name = "_Loading";
		
		}

	}
	
	static LoadingController Instance
	{
		get
		{
			CheckInstance();
			return instance;
		}
	}

	public static void WaitFor(Coroutine routine)
	{
		Instance.routines.Add(routine);

	}

	/// <summary>
	/// Yields each queued coroutine from the front until the list is empty, so coroutines added
	/// while it waits are also waited on.
	/// </summary>
	IEnumerator Wait()
	{
		while( routines.Count > 0 )
		{
			yield return routines[0];
			routines.RemoveAt(0);
		}
	}
	
	public static void LoadLevel( string level )
	{
		// Calls made while a load is running are ignored, not queued.
		if( Instance.isLoading == false )
			Instance.StartCoroutine(instance.StartLoadingLevel(level));	
		else 
			return;	
	}

	IEnumerator Fade( bool fadeIn )
	{
		// Alpha is applied at its start value before the loop, then changes linearly over dur =
		// 0.5 s; t = 0.25 gives 0.5 in either direction. The colors are written to sharedMaterial,
		// so every renderer using those materials fades as well.
		float alpha = (fadeIn) ? 0 : 1;
		Color	bgrColor = background.GetComponent<Renderer>().sharedMaterial.color;
		Color	tipColor = tipsBox.GetComponent<Renderer>().sharedMaterial.color;
		Color	spriteColor = characterSprite.Sprite.color;
		bgrColor.a = alpha;
		tipColor.a = alpha;
		spriteColor.a = alpha;
		panel.alpha = alpha;
		background.GetComponent<Renderer>().sharedMaterial.color = bgrColor;
		tipsBox.GetComponent<Renderer>().sharedMaterial.color = tipColor;
		characterSprite.gameObject.GetComponent<Renderer>().sharedMaterial.shader = defaultShader;
		characterSprite.gameObject.GetComponent<Renderer>().sharedMaterial.renderQueue = defaultShader.renderQueue;
		characterSprite.Sprite.color = spriteColor;

		t = 0f;
		while( t < dur )
		{
			t += Time.deltaTime;
			if( t > dur )
			{
				t = dur;	
			}
			alpha = t / dur;
			if( !fadeIn )
			{
				alpha = 1f - alpha;	
			}

			panel.alpha = alpha;
			bgrColor.a = alpha;
			tipColor.a = alpha;
			spriteColor.a = alpha;
			characterSprite.Sprite.color = spriteColor;
			background.GetComponent<Renderer>().sharedMaterial.color = bgrColor;
			tipsBox.GetComponent<Renderer>().sharedMaterial.color = tipColor;

			
			yield return null;
			
		}
		
	}

	IEnumerator StartLoadingLevel(string level)
	{
		AzureSoundManager2D.ClearLibrary();

		// A random animation, when one is available, replaces the character animation. Otherwise
		// the character shows the one kept by the previous load's callback.
		tk2dSpriteAnimation lib = ZenvonixData.GetRandomAnim();
		if( lib != null )
		{
			dummy = lib ;
		}
		ZenvonixData.ClearAnimLib();
		
		if (LoadingStarted != null)
		{
                    // Subscribers are notified before the loading screen is shown.
                    LoadingStarted(true);
		}
		
		isLoading = true;
		LoadingRoot.SetActive(true);
		AzureSoundManager2D.SetBGMVolume( 0.4f, 1 );

		tipsText.text = LoadingTipsText.GetRandomTips();
		characterSprite.Library = dummy;
		characterSprite.gameObject.SetActive(true);
		characterSprite.Play("idle");
		progressBar.fillAmount = 0f;
		
		yield return StartCoroutine(Fade(true));
		panel.alpha = 1f;
		panel.Refresh();	
		yield return null;
		
		AsyncOperation operation = Application.LoadLevelAsync(level);
		while( operation.isDone == false )
		{
			progressBar.fillAmount = operation.progress;
			yield return null;
		}
		
		progressBar.fillAmount = operation.progress;
		
		// Random.Range with integer bounds excludes the upper bound, so this picks a unit id from
		// 1 to 16 and loads its animation for a later screen.
		string charName =  ZenvonixData.UnitDictionary[UnityEngine.Random.Range(1, 17)].Name;

		ZenvonixData.LoadAnimation(charName, dum, () => { dummy = dum.Library;} );


		Resources.UnloadUnusedAssets();

		yield return new WaitForSeconds(1);
		yield return StartCoroutine(Wait());
		
		
		yield return StartCoroutine( Fade(false) );
		
		LoadingRoot.SetActive(false);
		
		isLoading = false;
		
		if (LoadingStarted != null)
                LoadingStarted=null;

	}
}
