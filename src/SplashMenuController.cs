/*
 * Runs the title screen from start to finish. Start loads the artwork from streaming assets, fades
 * the splash widget, and preloads every unit animation while a percentage bar fills. It then plays
 * the title and flash tweens and waits for a tap before preparing save data and loading the main
 * menu. PreloadAssets and CleanupSprite share loadedCount and maxCount with the progress
 * coroutines. Update sets isTapped, which ends both blink loops. If the artwork fails to load,
 * error stops the sequence after the fade and leaves the error panel showing.
 */
using UnityEngine;
using System.Collections;
using TapjoyUnity;

using Parse;
using System.Collections.Generic;



using System;




public class SplashMenuController : MonoBehaviour
{
    public UIWidget splashScreen;
    public tk2dSpriteAnimator dummySprite;
    public UILabel versionLabel;
    public UILabel loadingLabel;
    public UILabel percentageLabel;
    public UISprite loadingBar;
    public UISprite loading;
    public UILabel startGameLabel;

    public AzureTweener Title;
    public AzureTweener flash;
    public Transform flashEnd;
    public AnimationCurve flashCurve;
    public AzureMaterialColorTweener blinker;
    public Transform Spark;

    public Renderer artwork;

    public GameObject errorPanel;

    /// <summary>
    /// Set only when the artwork fails to load; Start checks it after the fade and then ends
    /// without reaching the menu.
    /// </summary>
    bool error = false;

    int loadedCount = 0;
    int maxCount = 0;
    /// <summary>
    /// The value the label and bar actually show; it moves one unit per frame toward
    /// currentPercentage.
    /// </summary>
    float lastPercentage = 0;
    float currentPercentage = 0;
    /// <summary>
    /// Guards UpdatePercentage so only one copy of its loop runs at a time.
    /// </summary>
    bool isUpdating = false;
    bool isFinishedLoading = false;
    bool isTapped = false;
    
    /// <summary>
    /// Whatever is set here is overwritten from the load counts the next time UpdatePercentage
    /// runs.
    /// </summary>
    public int CurrentPercentage
    {
        set { currentPercentage = value; }
    }

    /// <summary>
    /// Unsubscribes itself, so each subscription made in Start fires this handler at most once.
    /// </summary>
    void TapJoyConnectSuccess ()
    {
        Tapjoy.OnConnectSuccess -= TapJoyConnectSuccess;
    }

    IEnumerator Start ()
    {        
        AzureGoogleAnalytics.Instance.ga.StartSession ();
        versionLabel.text = ZenvonixConstants.VERSION_NAME;
        
        Tapjoy.OnConnectSuccess += TapJoyConnectSuccess;
        
        bool muted = Data.LoadSoundSetting ();
        if (muted)
            AzureSoundManager2D.MuteAll ();
        AzureSoundManager2D.PlayBGM ("Zenvonix - Title Screen");
        
        
        string finalURL = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/Knight.unity3d";
        // If version 2 of the Knight bundle is not cached, the whole cache is cleared, not just
        // that entry.
        if (!Caching.IsVersionCached (finalURL, 2))
            Caching.CleanCache ();
        
        startGameLabel.alpha = 0f;
        
        Title.Reset ();
        flash.Reset ();
        
        // Load Artwork
        yield return StartCoroutine (LoadArtwork ());
        
        
        // Fade splash screen logo
        yield return StartCoroutine (FadeSplashScreen ());

        if (!error) {
            // Preload assets
            PreloadAssets ();
            
            // Wait for all assets to be loaded
            yield return StartCoroutine (WaitTillFullyLoaded ());
            
            // Tween title
            Title.Tween ();
            while (Title.IsTweening) {
                yield return null;
            }
            
            // Tween flash
            flash.Tween ();
            
            // Blink flash
            StartCoroutine (BlinkFlash ());
            while (flash.IsTweening) {
                yield return null;
            }
            
            // Blink title screen text
            isFinishedLoading = true;


            AndroidBackButtonController.instance.AddButtonExit ();
            yield return StartCoroutine (BlinkStartGameLabel ());
            
            
            // Handles a save that cannot be loaded or has not finished the tutorial: it wipes data
            // and achievements, restores defaults, then reloads the player before granting 300
            // emeralds and 30 sapphires.
            if (!Data.CanLoad () || !Data.IsFinishedTutorial ()) {
                Data.DeleteData (); 
                ZenvonixAchievement.DeleteAchievements ();
                Data.SetDefault ();
                
                var player = FindObjectOfType<PlayerController> ();
                player.Load ();
                player.AddEmerald (300);
                player.AddSapphire (30);
                player.AddToInventory (ZenvonixConstants.DEFAULT_EQ_1);
                player.AddToInventory (ZenvonixConstants.DEFAULT_EQ_2);
                player.RemoveFromInventory (ZenvonixConstants.DEFAULT_EQ_2);
                
            }
            AndroidBackButtonController.instance.CheckTutorial ();
            
            Data.ResetPromo3 ();
            
            LoadingController.LoadLevel (ZenvonixConstants.SCENE_MAINMENU);
        }
    }

    IEnumerator BlinkFlash ()
    {
        // Ping-pongs the blinker until the tap; the tap handler calls Finish and TweenBack on it
        // directly.
        while (!isTapped) {
            blinker.Tween ();
            while (blinker.IsTweening)
                yield return null;
            blinker.TweenBack ();
            while (blinker.IsTweening)
                yield return null;
        }
    }

    IEnumerator LoadArtwork ()
    {
        string finalURL = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + "Artwork.jpg";
        var www = new WWW (finalURL);
        yield return www;

        // The 2x2 texture is only a starting size; LoadImageIntoTexture resizes it to the
        // downloaded image.
        if (www.error == null) {
            var texture = new Texture2D (2, 2, TextureFormat.RGB24, false);
            texture.wrapMode = TextureWrapMode.Repeat;            
            www.LoadImageIntoTexture (texture);
            artwork.material.mainTexture = texture;
        } else {
            error = true;
            ShowError ();
        }
        // Runs on both the success and error paths, so the request is always released.
        www.Dispose ();
    }
    
    
    void ShowError ()
    {
        errorPanel.SetActive (true);
        artwork.gameObject.SetActive (false);
    }

    void Update ()
    {
        // Taps are ignored until Start sets isFinishedLoading, which happens only after the flash
        // tween ends.
        if (isFinishedLoading) {
            {
                
                if (Input.GetMouseButtonDown (0))
                    isTapped = true;
            }
        }
    }
    IEnumerator FadeSplashScreen ()
    {
        float t = 0.0f;
        float fadeDuration = 0.5f;
        
        loadingLabel.alpha = 0f;
        percentageLabel.alpha = 0f;
        
        loading.alpha = 0f;
        
        Color startCol = splashScreen.color;
        Color targetCol = startCol;
        targetCol.a = 0f;
        
        
        // Clamping t makes the last frame lerp exactly to full transparency, at about 30 frames
        // for 0.5 s at 60 fps.
        while (t < fadeDuration) {
            t += Time.deltaTime;
            if (t > fadeDuration)
                t = fadeDuration;
                
            splashScreen.color = Color.Lerp (startCol, targetCol, t / fadeDuration);
            
            yield return null;
        }
        loading.alpha = 1f;
    }

    /// <summary>
    /// Before the tap, alpha rises from 0 to 1 over 1 s, holds for 0.5 s, and falls back over 1 s.
    /// After the tap, the flash scales to flashEnd while the label fades out over 0.3 s, and the
    /// flash then scales back.
    /// </summary>
    IEnumerator BlinkStartGameLabel ()
    {
        float t = 0.0f;
        float duration = 1f;
        bool isFading = false;
        startGameLabel.alpha = 0f;
        while (!isTapped) {
            if (isFading) {
                t -= Time.deltaTime;
                if (t < 0f) {
                    t = 0f;
                    isFading = false;
                }            
            } else {
                t += Time.deltaTime;
                if (t > duration) {
                    t = duration;
                    isFading = true;
                    
                    startGameLabel.alpha = t / duration;
                    
                    yield return new WaitForSeconds (0.5f);
                }            
            }   
            
            startGameLabel.alpha = t / duration;
            
            yield return null;
        }
        startGameLabel.alpha = 1f;
        yield return null;

        AzureSoundManager2D.PlaySFX ("SFX_TitleScreenButton");
        
        // Starting from the previous target makes the exit tween begin at the scale the intro
        // tween ended on.
        AzureScaleTweener tweener = flash as AzureScaleTweener;
        tweener.Duration = 0.3f;
        tweener.curve = flashCurve;
        tweener.startScale = tweener.targetScale;
        tweener.targetScale = flashEnd;
        tweener.Reset ();
        tweener.Tween ();
        
        blinker.Finish ();
        blinker.Duration = 0.6f;
        blinker.TweenBack ();
        
        duration = 0.3f;
        t = duration;
        while (t > 0f) {
            t -= Time.deltaTime;
            if (t < 0)
                t = 0f;
            startGameLabel.alpha = t / duration;
            yield return null;
        }
        
        while (tweener.IsTweening)
            yield return null;
        
        yield return new WaitForSeconds (0.3f);
        tweener.TweenBack ();
        
        while (tweener.IsTweening)
            yield return null;
    }

    /// <summary>
    /// With maxCount 4 and loadedCount 1, the bar steps from 0 to 25 over 25 frames. The percentage
    /// is re-read on every step, so loads that finish mid-loop extend the run, while calls made
    /// during it return at once.
    /// </summary>
    IEnumerator UpdatePercentage ()
    {
        if (!isUpdating) {
            isUpdating = true;
            currentPercentage = GetCurrentPercentage ();
            while (lastPercentage < currentPercentage) {
                lastPercentage++;
                currentPercentage = GetCurrentPercentage ();
                
                percentageLabel.text = ((int)lastPercentage) + "%";
                
                loadingBar.fillAmount = lastPercentage * 0.01f;
                yield return null;
            }
            isUpdating = false;
        }
    }

    /// <summary>
    /// maxCount is 0 only for an empty dictionary, and then no load completes, so nothing calls
    /// this.
    /// </summary>
    float GetCurrentPercentage ()
    {
        return (((float)loadedCount / maxCount) * 100);
    }

    
    /// <summary>
    /// maxCount is fixed before any load starts, so each CleanupSprite callback counts against the
    /// full total.
    /// </summary>
    void PreloadAssets ()
    {
        loadedCount = 0;
        maxCount = ZenvonixData.UnitDictionary.Count;
        

        foreach (var pair in ZenvonixData.UnitDictionary) {
            var unitName = pair.Value.Name;
            // Every unit shares dummySprite as its target; CleanupSprite then frees unused unit
            // sprites after each load.
            ZenvonixData.LoadAnimation (unitName, dummySprite, CleanupSprite);
        }
    }

    void CleanupSprite ()
    {

        // Counts this completed load before the percentage is recomputed.
        loadedCount++;
        
        ZenvonixData.ClearUnusedUnitSprite ();
        
        Resources.UnloadUnusedAssets ();
        


        
        StartCoroutine (UpdatePercentage ());
    }

    IEnumerator WaitTillFullyLoaded ()
    {
        // Polls once a second, then also waits for the bar to finish climbing, so the label
        // reaches 100% before it fades.
        while (loadedCount < maxCount) {
            yield return new WaitForSeconds (1.0f);
        } 
        while (isUpdating)
            yield return new WaitForSeconds (1.0f);
        // Not yielded, so the loading sprite fades while Start moves on to the title tween.
        StartCoroutine (FadePercentage ());
    }
    
    IEnumerator FadePercentage ()
    {
        float t = 0f;
        float dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
                
            // Fades the loading sprite from 1 to 0 over 0.3 s, clamped so the last frame is
            // exactly 0.
            loading.alpha = 1.0f - (t / dur);
            yield return null;
        }

    }
}
