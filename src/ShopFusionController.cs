/*
 * Runs the fusion menu: it fades the menu's panel in and out, shows the details of equipment
 * picked from tabs, and leads the player through a confirmation popup that spends gems and fuses
 * an item. In Start it subscribes to static events from MainEquipmentItem, MainEquipmentTab and
 * ShopFusionFuseButton, and it unsubscribes in OnDestroy. Show and Hide both drive Interpolate,
 * which keeps its progress in t so that a reversal resumes from the current alpha. The
 * confirmation popup uses the same pattern with confirmT and InterpolateConfirm. isSafe chooses
 * between the sapphire and emerald cost tables and is passed on to the fuse. After a confirmed
 * fuse, the menu hides while FusionAnimationController plays, and CLOSE_FUSION brings the menu
 * back with the new item selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;


public class ShopFusionController : MainMenuGUIController
{
    public UIPanel panel;

    private const string normalTitle = "NOrmAL FUSION";
    private const string safeTitle = "SAFE FUSION";

    public UILabel menuTitle;
    public UILabel equipName;
    public UILabel[] equipDescs;
    public UISprite equipSprite;

    public UILabel equipButtonLabel;
    public UILabel fuseCostLabel;

    public GameObject fuseButton;

    public GameObject emeraldIcon;
    public GameObject sapphireIcon;

    public Azure2DLayouter layout;
    public Transform[] itemStats;

    public Shader defaultShader;
    public UIAtlas[] atlases;
    public GameObject equipmentRoot;
    public UIDragScrollView scrollViewBgr;
    public MainEquipmentTab[] tabs;

    public UIPanel confirmPanel;
    private UIButton[] confirmButtons;
    public AzureTweener confirmTweener;
    public UILabel successRate;
    private bool isAnimatingConfirm;
    private bool isShowingConfirm;
    /// <summary>
    /// Confirmation progress in seconds, from 0 (hidden) up to confirmTweener.Duration (fully
    /// shown). It keeps its value between runs.
    /// </summary>
    private float confirmT;

    private MainEquipmentTab lastTab;
    private MainEquipmentItem lastItem;

    /// <summary>
    /// Set by SetSafe. The cost label keeps whichever table was chosen when HandleEquipmentSelected
    /// last ran.
    /// </summary>
    private bool isSafe;
    private bool isAnimating;
    /// <summary>
    /// The direction Interpolate moves in; only Show and Hide set it, just before starting the
    /// coroutine.
    /// </summary>
    private bool shouldShow;
    /// <summary>
    /// Fade progress in seconds, from 0 to 0.2. It keeps its value between runs.
    /// </summary>
    private float t;

    /// <summary>
    /// Kept from CONFIRM_FUSE until CLOSE_FUSION so that the newly created item can be selected
    /// once the animation ends.
    /// </summary>
    private FusionResult fuseResult;

    private PlayerController player;
    private FusionAnimationController fusion;

    public bool IsAnimating
    {
        get { return isAnimating; }
    }

    /// <summary>
    /// The events are static, so a subscription made in Start would keep pointing at this destroyed
    /// object unless it is removed here.
    /// </summary>
    private void OnDestroy()
    {
        MainEquipmentItem.EquipmentSelected -= HandleEquipmentSelected;
        MainEquipmentTab.TabSelected -= HandleTabSelected;
        ShopFusionFuseButton.ButtonPressed -= HandleFuseButton;
    }

    private void Start()
    {
        player = FindObjectOfType<PlayerController>();
        fusion = FindObjectOfType<FusionAnimationController>();

        confirmButtons = confirmPanel.GetComponentsInChildren<UIButton>(true);

        MainEquipmentItem.EquipmentSelected += HandleEquipmentSelected;
        MainEquipmentTab.TabSelected += HandleTabSelected;
        ShopFusionFuseButton.ButtonPressed += HandleFuseButton;
    }

    public void SetSafe(bool safe)
    {
        isSafe = safe;
        emeraldIcon.SetActive(!safe);
        sapphireIcon.SetActive(safe);
        menuTitle.text = safe ? safeTitle : normalTitle;
    }

    public override Coroutine Show()
    {
        if (!isAnimating)
        {
            shouldShow = true;
            AzureSoundManager2D.SetBGMVolume(0.4f, true);
            // Each atlas material is set back to defaultShader before the menu appears.
            for (int i = 0; i < atlases.Length; i++)
                atlases[i].spriteMaterial.shader = defaultShader;
            equipmentRoot.SetActive(true);

            // The tab and item are chosen before the fade starts, so the detail labels are already
            // filled on the first visible frame.
            AutoSelectTab();

            return StartCoroutine(Interpolate());
        }

        return null;
    }

    public override Coroutine Hide()
    {
        if (!isAnimating)
        {
            shouldShow = false;
            AzureSoundManager2D.SetBGMVolume(1f, true);
            return StartCoroutine(Interpolate());
        }

        return null;
    }

    /// <summary>
    /// Moves t by deltaTime towards 0.2 when showing or towards 0 when hiding, and sets alpha to t
    /// / 0.2. For example, showing from 0 with 0.05 s frames gives alpha 0.25, 0.5, 0.75 and 1. If
    /// t is already at its target, the loop is skipped and only the final activation and event run.
    /// </summary>
    private IEnumerator Interpolate()
    {
        isAnimating = true;
        panel.gameObject.SetActive(true);

        float dur = 0.2f;
        while (shouldShow ? t < dur : t > 0)
        {
            t += shouldShow ? Time.deltaTime : -Time.deltaTime;

            if (shouldShow ? t > dur : t < 0)
                t = shouldShow ? dur : 0;

            panel.alpha = t / dur;

            yield return null;
        }

        panel.gameObject.SetActive(shouldShow);
        ThrowMenuShownEvent(this, shouldShow);

        // Cleared before the half-second wait, so Hide can start during that wait.
        isAnimating = false;

        if (shouldShow)
        {
            // The back-button controller comes back half a second after the menu is shown; a
            // CONFIRM_FUSE click switches it off.
            yield return new WaitForSeconds(0.5f);
            AndroidBackButtonController.instance.isActive = true;
        }
    }

    private void ShowConfirm(float rate)
    {
        isShowingConfirm = true;
        // The rate is concatenated as is, so 75 gives "Success Rate: 75%".
        successRate.text = "Success Rate: " + rate + "%";
        // If the confirmation animation is already running, only the flag changes. The running
        // loop reads isShowingConfirm every frame and reverses direction.
        if (!isAnimatingConfirm)
            StartCoroutine(InterpolateConfirm());
    }

    private void HideConfirm()
    {
        isShowingConfirm = false;
        if (!isAnimatingConfirm)
            StartCoroutine(InterpolateConfirm());
    }

    private void EnableConfirmButton(bool enable)
    {
        for (int i = 0; i < confirmButtons.Length; i++)
        {
            confirmButtons[i].GetComponent<Collider>().enabled = enable;
            confirmButtons[i].enabled = enable;
        }
    }

    private IEnumerator InterpolateConfirm()
    {
        isAnimatingConfirm = true;

        confirmPanel.gameObject.SetActive(true);
        // Colliders and button components stay off for the whole animation. They are turned back
        // on only if it ends in the shown state.
        EnableConfirmButton(false);

        float dur = confirmTweener.Duration;
        while (isShowingConfirm ? confirmT < dur : confirmT > 0)
        {
            confirmT += isShowingConfirm ? Time.deltaTime : -Time.deltaTime;

            if (isShowingConfirm ? confirmT > dur : confirmT < 0)
                confirmT = isShowingConfirm ? dur : 0;

            confirmPanel.alpha = confirmT / dur;
            // The tweener is moved by elapsed time here rather than playing its own Tween.
            confirmTweener.Interpolate(confirmT);

            yield return null;
        }

        confirmPanel.gameObject.SetActive(isShowingConfirm);
        EnableConfirmButton(isShowingConfirm);

        isAnimatingConfirm = false;

        yield return null;
    }

    private void HandleFuseButton(ShopFusionFuseButton.ACTION action)
    {
        switch (action)
        {
            case ShopFusionFuseButton.ACTION.TRY_FUSE:
                // Nothing is selected, so the press does nothing.
                if (lastItem == null)
                    return;

                EquipmentData data = ZenvonixData.EquipmentDictionary[lastItem.id];
                // Costs are looked up by rarity. HandleEquipmentSelected shows the fuse button
                // only for a rarity that the chosen table contains.
                int cost = isSafe ?
                    ZenvonixConstants.FUSION_COST_SAPPHIRE[data.Rarity] :
                    ZenvonixConstants.FUSION_COST_EMERALD[data.Rarity];

                // Only checks whether the player can pay; nothing is spent until CONFIRM_FUSE.
                if (isSafe ? player.CanReduceSapphire(cost) : player.CanReduceEmerald(cost))
                {
                    ShowConfirm(ZenvonixConstants.FUSION_SUCCESS_RATE[data.Rarity]);
                }
                else
                {
                    NotEnoughJewelController.Show();
                }
                break;

            case ShopFusionFuseButton.ACTION.CANCEL_FUSE:
                HideConfirm();
                break;

            case ShopFusionFuseButton.ACTION.CONFIRM_FUSE:
                if (lastItem == null)
                    return;

                // The price is worked out again from the current lastItem and isSafe rather than
                // carried over from TRY_FUSE.
                EquipmentData fusedData = ZenvonixData.EquipmentDictionary[lastItem.id];
                int price = isSafe ?
                    ZenvonixConstants.FUSION_COST_SAPPHIRE[fusedData.Rarity] :
                    ZenvonixConstants.FUSION_COST_EMERALD[fusedData.Rarity];

                if (isSafe)
                    player.ReduceSapphire(price);
                else
                    player.ReduceEmerald(price);

                // Gems are deducted before Fuse runs. The confirmation and the menu then fade out
                // while the fusion animation plays.
                fuseResult = player.Fuse(fusedData.ID, isSafe);
                HideConfirm();
                Hide();
                fusion.Play(fuseResult.FusedID, fuseResult.NewItemID, fuseResult.IsSafe);
                break;
                
            case ShopFusionFuseButton.ACTION.CLOSE_FUSION:
                // A close during the animation is ignored.
                if (fusion.IsPlaying)
                    return;
                fusion.Hide();

                // Show auto-selects a tab first; the selection of the newly fused item below then
                // replaces that choice.
                Show();

                if (fuseResult != null)
                {
                    SelectItem(fuseResult.NewItemID);
                    fuseResult = null;
                }
                break;
        }
    }

    /// <summary>
    /// Moves the highlight to the new item and fills the detail view. The fuse button is shown only
    /// for owned items whose rarity appears in the active cost table. It can be pressed only when
    /// OwnedAmount is above 1: owning one copy shows the button with the other label and a disabled
    /// collider.
    /// </summary>
    private void HandleEquipmentSelected(MainEquipmentItem eq)
    {
        if (lastItem)
            lastItem.Unhighlight();

        eq.Highlight();
        lastItem = eq;

        EquipmentData data = ZenvonixData.EquipmentDictionary[eq.id];

        equipSprite.atlas = eq.Atlas;
        equipSprite.spriteName = data.Name + ".psd";

        fuseButton.SetActive(false);

        if (eq.Owned)
        {
            equipName.text = HolyEmpireHelper.Capitalize(data.Name);
            UpdateDesc(data, eq.Owned);

            equipSprite.color = Color.white;

            Dictionary<int, int> fuseCosts = isSafe ?
                ZenvonixConstants.FUSION_COST_SAPPHIRE :
                ZenvonixConstants.FUSION_COST_EMERALD;

            if (fuseCosts.ContainsKey(data.Rarity))
            {
                bool canFuse = eq.OwnedAmount > 1;

                equipButtonLabel.text = canFuse ? "FUSE" : "NEED TwO SAmE ITEm";
                fuseCostLabel.text = fuseCosts[data.Rarity].ToString();
                fuseButton.GetComponent<Collider>().enabled = canFuse;
                fuseButton.SetActive(true);
            }
        }
        else
        {
            equipName.text = "UNKNOWN";
            UpdateDesc(data, eq.Owned);
            equipSprite.color = ZenvonixConstants.COLOR_EQUIP_LOCKED;
        }

    }

    /// <summary>
    /// Fills up to six stat labels in a fixed order, skipping stats that are zero or false. Unowned
    /// items show "???" in each slot that is used. For example, Damage 10, HP 0 and AP -5 give
    /// "DAMAGE  +10" and "MAX AP -5", with a count of 2. The first count entries of itemStats are
    /// then activated and passed to the layout.
    /// </summary>
    private void UpdateDesc(EquipmentData data, bool owned)
    {
        int activeDesc = 0;

        if (activeDesc < 6 && data.Damage != 0)
        {
            // Only positive values get a "+"; negative numbers already carry their "-" when
            // formatted.
            string sign = data.Damage > 0 ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "DAMAGE  " + sign + data.Damage : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.HP != 0)
        {
            string sign = data.HP > 0 ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "MAX HP " + sign + data.HP : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.AP != 0)
        {
            string sign = data.AP > 0 ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "MAX AP " + sign + data.AP : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.RegenAP != 0)
        {
            string sign = data.RegenAP > 0 ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "AP REGEN " + sign + data.RegenAP : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.Evasion != 0f)
        {
            string sign = data.Evasion > 0f ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "EVA    " + sign + data.Evasion : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.Accuracy != 0f)
        {
            string sign = data.Accuracy > 0f ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "ACC    " + sign + data.Accuracy : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.AntiStun)
        {
            equipDescs[activeDesc].text = owned ? "ANTI-STUN" : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.AntiPoison)
        {
            equipDescs[activeDesc].text = owned ? "ANTI-POISON" : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.AntiSilence)
        {
            equipDescs[activeDesc].text = owned ? "ANTI-SILENCE" : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.CR != 0f)
        {
            string sign = data.CR > 0f ? "+" : string.Empty;
            equipDescs[activeDesc].text = owned ? "CRT RATE " + sign + data.CR : "???";
            activeDesc++;
        }

        if (activeDesc < 6 && data.CD != 0f)
        {
            string sign = data.CD > 0f ? "+" : string.Empty;
            // Crit damage is the only stat with a "%" suffix.
            equipDescs[activeDesc].text = owned ? "CRT DMG " + sign + data.CD + "%" : "???";
            activeDesc++;
        }

        List<Transform> visibles = new List<Transform>();

        // Rows from index activeDesc onward are hidden, so only the filled rows are laid out.
        for (int i = 0; i < itemStats.Length; i++)
        {
            if (i < activeDesc)
            {
                itemStats[i].gameObject.SetActive(true);
                visibles.Add(itemStats[i]);
            }
            else
            {
                itemStats[i].gameObject.SetActive(false);
            }
        }

        layout.ApplyLayout(visibles, 3);
    }

    /// <summary>
    /// Hides the previous tab and shows the new one. It then points the background's drag at the
    /// new tab's scroll view, so dragging the background scrolls the selected tab.
    /// </summary>
    private void HandleTabSelected(MainEquipmentTab eqTab)
    {
        if (lastTab)
            lastTab.Hide();
        eqTab.Show();
        lastTab = eqTab;
        scrollViewBgr.scrollView = lastTab.scrollView;
    }

    /// <summary>
    /// The first pass stops at the first tab whose HighlightFirstItem returns true. Only if none
    /// does, a second pass tries HighlightFirstOwnedItem the same way.
    /// </summary>
    private void AutoSelectTab()
    {
        bool itemFound = false;

        for (int i = 0; i < tabs.Length; i++)
        {
            if (tabs[i].HighlightFirstItem())
            {
                itemFound = true;
                break;
            }
        }

        if (!itemFound)
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i].HighlightFirstOwnedItem())
                    break;
            }
        }
    }

    /// <summary>
    /// Stops at the first tab whose HighlightItem returns true for the id.
    /// </summary>
    private void SelectItem(int id)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            if (tabs[i].HighlightItem(id))
                break;
        }
    }
}
