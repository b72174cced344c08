/*
 * Maps stage indexes to popups: the last stage from Data selects an entry in popups, and a given
 * stage selects one in defeatedPopups. The Check methods return the popup's coroutine for callers
 * to yield on, or null when there is nothing to show. The duelist popup appears only after a
 * STAGE4 victory and until its seen flag is saved.
 */
using UnityEngine;

public class WorldStagePopupController : MonoBehaviour
{
    public PopupNotifModule[] popups;
    public PopupNotifModule[] defeatedPopups;
    // Stormling duelist
    public WorldStageDuelistPopup duelist;

    void Start()
    {

    }

    public Coroutine CheckDuelist(bool hide)
    {
        // Both conditions are needed: at least one STAGE4 victory, and the duelist popup not yet
        // recorded as seen.
        if (Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE4) > 0 && !Data.LoadDuelist())
        {
            return duelist.Trigger(hide);
        }
        else
        {
            return null;
        }
    }

    public bool PopUpAvailable()
    {
        ZenvonixConstants.STAGES stage = (ZenvonixConstants.STAGES)Data.GetLastStage();
        if ((int)stage < 0)
        {
            // (-1) means no stages
            return false;
        }
        // Example: with 3 popups, stage 2 passes (3 > 3 is false) and stage 3 fails (4 > 3).
        if ((int)stage + 1 > popups.Length)
        {
            // No popups at this stage
            return false;
        }

        // Check popup status
        return Data.ShouldShowPopupStage(stage);
    }

    public Coroutine CheckPopup()
    {
        int stage = Data.GetLastStage();
        if (stage < 0)
        {
            // (-1) means no stages
            return null;
        }
        if (stage + 1 > popups.Length)
        {
            // No popups at this stage
            return null;
        }
        
        ZenvonixConstants.STAGES currentStage = (ZenvonixConstants.STAGES)stage;

        // Check popup status
        if (
            Data.ShouldShowPopupStage(currentStage)
            && popups[stage] != null
            )
        {
            // The popup's own Trigger activates and animates it; this method only selects it.
            return popups[stage].Trigger();
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Only the range is checked; a null entry still counts as available.
    /// </summary>
    public bool DefeatedAvailable(int stage)
    {
        if (stage < 0)
        {
            // (-1) means no stages
            return false;
        }
        if (stage + 1 > defeatedPopups.Length)
        {
            // No popups at this stage
            return false;
        }

        return true;
    }
    public Coroutine CheckDefeatedPopup(int stage)
    {
        if (stage < 0)
        {
            // (-1) means no stages
            return null;
        }
        if (stage + 1 > defeatedPopups.Length)
        {
            // No popups at this stage
            return null;
        }

        // Defeated popups have no saved seen flag, so a valid entry is triggered every time it is
        // checked.
        if (defeatedPopups[stage] != null)
        {
            return defeatedPopups[stage].Trigger();
        }
        else
        {
            return null;
        }
    }
}
