/*
 * Runs the special-fusion shop screen. Recipe buttons raise a static event that sets selectedID,
 * and UpdateInfo then fills the cost, sprites and create button from ZenvonixData.FusionDictionary
 * and the player's equipment. Confirm-button actions check the sapphire balance and tween a
 * confirm panel. Confirming hides this screen, calls player.SpecialFuse and hands the same
 * FusionData to the fusion animation; closing that animation shows the shop again. Show and Hide
 * fade the panel over 0.3 s behind a blocker collider. They are guarded by isAnimating, and
 * StartShowing reads lastButton.id, so lastButton must be set before the first Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopFusionSpecialController : MainMenuGUIController
{
	public SpecialFusionAnimationController fusionAnim;
    public UIPanel panel;
    public BoxCollider blocker;

    public UISprite eqSprite;
    public UISprite[] items;
    public ShopFusionSpecialButton[] buttons;
    public UISprite[] materials;
    public UILabel cost;

    /// <summary>
    /// Currently highlighted recipe button. Its id is copied into selectedID on every show and
    /// press, so it has to be assigned before Show runs.
    /// </summary>
    public ShopFusionSpecialButton lastButton;
    public BoxCollider createButtonCollider;
    public UISprite createButton;

    public UIPanel confirmPanel;
    public AzureTweener confirmTweener;
    public UIButton[] confirmButtons;

    /// <summary>
    /// Filled lazily in UpdateSprite from PlayerController.Instance. UpdateInfo calls UpdateSprite
    /// before reading player itself.
    /// </summary>
    private PlayerController player;
    /// <summary>
    /// Key into both FusionDictionary and EquipmentDictionary; overwritten from lastButton in
    /// StartShowing and HandlePressed.
    /// </summary>
    private int selectedID = 58;
    /// <summary>
    /// Confirm tween progress in seconds, kept between 0 and confirmTweener.Duration. It persists
    /// across runs, so reversing mid-tween continues from the current point instead of jumping.
    /// </summary>
    private float confirmT;
    private bool isAnimating;
    private FusionData lastData;
    /// <summary>
    /// Keeps InterpolateConfirm to a single running instance. isShowingConfirm is its direction and
    /// is read every frame, so flipping it reverses a running tween.
    /// </summary>
    private bool isAnimatingConfirm;
    private bool isShowingConfirm;

    void Start()
    {
        ShopFusionSpecialButton.Pressed += HandlePressed;
        ShopFusionSpecialConfirmButton.ConfirmPressed += HandleConfirmPressed;
    }

    void OnDestroy()
    {
        ShopFusionSpecialButton.Pressed -= HandlePressed;
        ShopFusionSpecialConfirmButton.ConfirmPressed -= HandleConfirmPressed;
    }

    void HandleConfirmPressed (ShopFusionSpecialConfirmButton.ACTION act)
    {
        switch (act)
        {
            case ShopFusionSpecialConfirmButton.ACTION.SHOW_CONFIRM:
                {
                    // An equal balance is enough: with cost 50 and Sapphire 50 the confirm panel
                    // opens.
                    if (lastData.cost <= player.Sapphire)
                    {
                        ShowConfirm();
                    }
                    else
                    {
                        NotEnoughJewelController.Show();
                    }
                    break;
                }
            case ShopFusionSpecialConfirmButton.ACTION.HIDE_CONFIRM:
                {
                    HideConfirm();
                    break;
                }
            case ShopFusionSpecialConfirmButton.ACTION.CONFIRM:
                {
                    // The confirm panel and the shop are hidden first, then the fusion is applied
                    // to the player, then the animation plays with the same lastData.
                    HideConfirm();
                    Hide();
                    player.SpecialFuse(lastData);
                    fusionAnim.Play(lastData);
                    break;
                }
			case ShopFusionSpecialConfirmButton.ACTION.CLOSE_FUSION:
				{
					// Fades the animation out and reopens the shop; Show does nothing if a fade is
					// still running here.
					fusionAnim.Hide();
					Show();
					break;
				}
        }
    }

    void HandlePressed(ShopFusionSpecialButton button, int id)
    {
        // Deselects the previous button so only one stays highlighted; pressing the same button
        // again just reselects it.
        if (lastButton)
        {
            lastButton.SetSelected(false);
        }
        button.SetSelected(true);
        lastButton = button;
        selectedID = lastButton.id;
        UpdateInfo();
    }

    /// <summary>
    /// Returns the coroutine so callers can yield on it. While a fade runs it returns null and the
    /// request is dropped, not queued.
    /// </summary>
    public override Coroutine Show()
    {
        if (!isAnimating)
        {
            return StartCoroutine(StartShowing());
        }
        return null;
    }

    public override Coroutine Hide()
    {
        if (!isAnimating)
        {
            return StartCoroutine(StartHiding());
        }
        return null;
    }

    void UpdateInfo()
    {
        // Cached so HandleConfirmPressed uses the recipe currently shown.
        lastData = ZenvonixData.FusionDictionary[selectedID];
        cost.text = string.Empty + lastData.cost;
        UpdateSprite(eqSprite, selectedID, true);
        for (int i = 0; i < items.Length; i++)
        {
            // items and buttons are paired by index, so buttons needs at least items.Length
            // entries.
            UpdateSprite(items[i], buttons[i].id, true);
        }
        for (int i = 0; i < lastData.requirements.Length; i++)
        {
            // materials is indexed by requirement position and needs at least as many entries as
            // the recipe has requirements.
            UpdateSprite(materials[i], lastData.requirements[i], true);
        }
		// Each of the first three required items must be held at least once. Amounts 1, 0, 2 give
		// false, which disables the collider and draws the button at half alpha.
		bool canCreate = player.GetEquipAmount(lastData.requirements[0]) > 0  && player.GetEquipAmount(lastData.requirements[1]) > 0 && player.GetEquipAmount(lastData.requirements[2]) > 0;
        createButtonCollider.enabled = canCreate;
        createButton.alpha = canCreate ? 1 : 0.5f;
    }

    void UpdateSprite(UISprite sprite, int id, bool updateColor)
    {
        EquipmentData eData = ZenvonixData.EquipmentDictionary[id];
        // The atlas is loaded from Resources at "Atlas/<AtlasName>" only when it differs from the
        // one already set.
        if (sprite.atlas.name != eData.AtlasName)
        {
            sprite.atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", eData.AtlasName));
        }
        sprite.spriteName = eData.Name + ".psd";

        if (!updateColor)
        {
            return;
        }

        if (!player)
        {
            player = PlayerController.Instance;
        }
        // Owned with amount 1 or more gives white; owned with amount 0 gives mid grey; not owned
        // gives the locked colour.
        if (player.HasOwnedEquipment(id))
        {
            sprite.color = Color.white;
            if (player.GetEquipAmount(id) < 1)
            {
                sprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
        }
        else
        {
            sprite.color = ZenvonixConstants.COLOR_EQUIP_LOCKED;
        }
    }

    void ShowConfirm()
    {
        // The direction is set before the check, so an already running tween turns toward the new
        // target instead of starting a second coroutine.
        isShowingConfirm = true;
        if (!isAnimatingConfirm)
        {
            StartCoroutine(InterpolateConfirm());
        }
    }

    void HideConfirm()
    {
        isShowingConfirm = false;
        if (!isAnimatingConfirm)
        {
            StartCoroutine(InterpolateConfirm());
        }
    }

    void EnableConfirmButton(bool enable)
    {
        for (int i = 0; i < confirmButtons.Length; i++)
        {
            // Both the collider and the UIButton are switched, so the buttons neither get hits nor
            // react visually.
            confirmButtons[i].GetComponent<Collider>().enabled = enable;
            confirmButtons[i].enabled = enable;
        }
    }

    IEnumerator InterpolateConfirm()
    {
        // The panel stays active and the buttons stay inert throughout. At the end both follow the
        // final direction. If confirmT is already at the target, the loop is skipped and only that
        // end state is applied.
        isAnimatingConfirm = true;
        confirmPanel.gameObject.SetActive(true);
        EnableConfirmButton(false);
        float dur = confirmTweener.Duration;
        while ( isShowingConfirm ? confirmT < dur : confirmT > 0)
        {
            confirmT += isShowingConfirm ? Time.deltaTime : -Time.deltaTime;
            if (isShowingConfirm ? confirmT > dur : confirmT < 0)
            {
                confirmT = isShowingConfirm ? dur : 0;
            }
            // Alpha tracks progress linearly: with dur 0.4 and confirmT 0.1, alpha is 0.25.
            confirmPanel.alpha = confirmT / dur;
            confirmTweener.Interpolate(confirmT);
            yield return null;
        }
        confirmPanel.gameObject.SetActive(isShowingConfirm);
        EnableConfirmButton(isShowingConfirm);
        isAnimatingConfirm = false;
        yield return null;
    }

    IEnumerator StartShowing()
    {
        isAnimating = true;
        ThrowMenuShownEvent(this, true);
        // Alpha is zeroed before activation so the panel does not flash at full opacity for a
        // frame.
        panel.alpha = 0;
        panel.gameObject.SetActive(true);

        EnableBlocker(true);
        selectedID = lastButton.id;
        UpdateInfo();
        yield return StartCoroutine(FadePanel(false));

        EnableBlocker(false);
        isAnimating = false;
        // isAnimating is already cleared here, so Hide can start during this 0.5 s before the back
        // button is enabled.
        yield return new WaitForSeconds(0.5f);

        AndroidBackButtonController.instance.isActive = true;
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;
        // The menu-shown event fires at the start of hiding, before the fade.
        ThrowMenuShownEvent(this, false);

        EnableBlocker(true);
        yield return StartCoroutine(FadePanel(true));

        EnableBlocker(false);
        panel.gameObject.SetActive(false);
        isAnimating = false;
    }

    void EnableBlocker(bool enable)
    {
        blocker.enabled = enable;
    }

    IEnumerator FadePanel(bool fade)
    {
        // The fixed 0.3 s fade runs 1→0 when fade is true and 0→1 otherwise. At t = 0.15 the alpha
        // is 0.5 either way.
        float t = 0;
        float dur = 0.3f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
            {
                t = dur;
            }
            panel.alpha = fade ? 1 - t / dur : t / dur;
            yield return null;
        }
    }
}
