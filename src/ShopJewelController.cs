/*
 * Runs the jewel shop. JEWEL1–JEWEL5 add emeralds directly, conversions trade sapphire for emerald
 * after a balance check, and sapphire packs go through AzureIAP; HandleProductBought credits them
 * when the purchase completes. In the editor, sapphire packs are granted directly. Show and Hide
 * share the Interpolate coroutine, which tweens in or out by isShowing, adjusts music volume and
 * reports progress through the Animated event. Handlers are subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.iOS;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopJewelController : MainMenuGUIController {

    /// <summary>
    /// Raised with true when a tween starts and false when it ends, through the IsAnimating setter.
    /// </summary>
    public static event Action<bool> Animated;
    /// <summary>
    /// Raised only when a conversion is refused for lack of sapphire.
    /// </summary>
    public static event Action NotEnoughSapphire;
    
    public AzureTweener saleItemTweener;
    public GameObject root;
    public UIPanel panel;
    public UIScrollView scroll;
    public UIDragScrollView[] drags;
    
    private PlayerController player;
    private bool isAnimating;
    private bool isShowing;
    /// <summary>
    /// Tween progress in seconds between 0 and saleItemTweener.Duration; kept between runs so a new
    /// tween starts from where the last one ended.
    /// </summary>
    private float t;

    /// <summary>
    /// Interpolate writes through this setter rather than the field so that Animated listeners are
    /// notified.
    /// </summary>
    public bool IsAnimating {
        set {
            isAnimating = value;
            if (Animated != null)
            {
                Animated(isAnimating);
            }
        }
    }

    void OnDestroy () {
        ShopJewelButton.ButtonPressed -= HandleButtonPressed;
        AzureIAP.ProductBought -= HandleProductBought;
    }

	// Use this for initialization
	void Start () {
        ShopJewelButton.ButtonPressed += HandleButtonPressed;
        AzureIAP.ProductBought += HandleProductBought;
        if (!player)
        {
            // Falls back to a scene search when no player was assigned.
            player = FindObjectOfType<PlayerController>();
        }
	}

    void HandleProductBought (string id)
    {
        // Maps store product ids to sapphire pack actions. Every listed id also calls
        // Data.SetNoMoreAds, and unlisted ids are ignored.
        switch (id)
        {
            case "sapphire1":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE1]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
            case "sapphire2":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE2]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
            case "sapphire3":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE3]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
            case "sapphire4":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
            case "sapphire5":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE5]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
            case "sapphire6":
            {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE6]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }
        }
    }

    void EnableDrag (bool enable) {
        if (drags == null)
        {
            return;
        }
        for (int i = 0; i < drags.Length; i++)
        {
            drags[i].enabled = enable;
        }
    }

    void HandleButtonPressed (ShopJewelButton.ACTION action)
    {
        // Presses during a show or hide tween are dropped.
        if (isAnimating)
        {
            return;
        }
        switch (action)
        {
            case ShopJewelButton.ACTION.JEWEL1:
            case ShopJewelButton.ACTION.JEWEL2:
            case ShopJewelButton.ACTION.JEWEL3:
            case ShopJewelButton.ACTION.JEWEL4:
            case ShopJewelButton.ACTION.JEWEL5:
            {
                player.AddEmerald( ZenvonixConstants.IAPJewel[action] );
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;
            }

            case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1:
            case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2:
            case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3:
            case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4:
            case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5:
            {
                // Key is the sapphire price and Value the emeralds granted. With Key 100, Value
                // 1000 and a balance of 150, emeralds rise by 1000 and sapphire drops to 50.
                var kvp = ZenvonixConstants.ConvertTable[action];
                if (player.CanReduceSapphire(kvp.Key))
                {
                    AzureSoundManager2D.PlaySFX("SFX_Purchase");
                    // Both changes run only after CanReduceSapphire passed; the emeralds are added
                    // before the sapphire is taken.
                    player.AddEmerald(kvp.Value);
                    player.ReduceSapphire(kvp.Key);
                }
                else{
                    AzureSoundManager2D.PlaySFX("SFX_NextFail");
                    if (NotEnoughSapphire != null)
                    {
                        NotEnoughSapphire();
                    }
                }
                break;
            }
            case ShopJewelButton.ACTION.SAPPHIRE1:
            case ShopJewelButton.ACTION.SAPPHIRE2:
            case ShopJewelButton.ACTION.SAPPHIRE3:
            case ShopJewelButton.ACTION.SAPPHIRE4:
            case ShopJewelButton.ACTION.SAPPHIRE5:
            case ShopJewelButton.ACTION.SAPPHIRE6:
            {
                // Editor runs grant the pack immediately with the same steps HandleProductBought
                // uses. Elsewhere only the purchase request is sent, and the sapphire arrives
                // later through the ProductBought event.
                if (Application.platform == RuntimePlatform.OSXEditor ||
                    Application.platform == RuntimePlatform.WindowsEditor){
                    Data.SetNoMoreAds();
                    player.AddSapphire( ZenvonixConstants.IAPJewel[action] );
                    AzureSoundManager2D.PlaySFX("SFX_Purchase");
                }
                else{
                    AzureIAP.Buy( ZenvonixConstants.IAPJewelID[action] );
                }
                break;
            }  
        }
    }

    public void GoToSapphire () {
        // Springs the scroll view to local x = -4900 with strength 20; GoToEmerald springs it back
        // to the origin.
        SpringPanel.Begin(scroll.gameObject, new Vector3(-4900, 0, 0), 20);
    }

    public void GoToEmerald () {
        SpringPanel.Begin(scroll.gameObject, new Vector3(0, 0, 0), 20);
    }

    /// <summary>
    /// Sets the direction, lowers music to 0.4 and starts the tween. It returns null, and does
    /// nothing, while a tween is already running.
    /// </summary>
    public override Coroutine Show() {
        if (!isAnimating)
        {
            isShowing = true;
            AzureSoundManager2D.SetBGMVolume(0.4f, true);
            return StartCoroutine(Interpolate());
        }
        return null;
    }

    public override Coroutine Hide() {
        if (!isAnimating)
        {
            isShowing = false;
            // Restores full music volume when the shop closes.
            AzureSoundManager2D.SetBGMVolume(1.0f, true);
            return StartCoroutine(Interpolate());
        }
        return null;
    }

    IEnumerator Interpolate ()
    {
        IsAnimating = true;
        // The root stays active during both directions so the fade-out is visible.
        root.SetActive(true);
        EnableDrag(false);
        // The scroll position is reset at the start of every run, in either direction.
        scroll.ResetPosition();
        float dur = saleItemTweener.Duration;
        while (isShowing ? t < dur : t > 0)
        {
            t += isShowing ? Time.deltaTime : -Time.deltaTime;
            if (isShowing ? t > dur : t < 0)
            {
                t = isShowing ? dur : 0;
            }
            // Linear fade: with dur 0.5 and t 0.25, alpha is 0.5.
            panel.alpha = t / dur;
            saleItemTweener.Interpolate(t);
            yield return null;
        }
        // Only after a show do the root and dragging stay enabled, and the menu-shown event fires
        // once the tween has finished.
        root.SetActive(isShowing);
        EnableDrag(isShowing);
        ThrowMenuShownEvent(this, isShowing);
        IsAnimating = false;
    }
}
