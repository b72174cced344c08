/*
 * Picks one quest event at random from the modules whose CanBeTriggered returns true. It then
 * either plays the event with UI (GoQuest) or resolves it silently (GoQuestAI), and reports
 * whether any module was available.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuestEventController : MonoBehaviour
{
    public QuestEventModule[] modules;
	
    private void Start()
    {
    }
    #region METHODS
    /// <summary>
    /// Trigger only starts a coroutine and returns at once, so true means the quest began, not that
    /// it has finished.
    /// </summary>
    public bool GoQuest(int heroID, Ruler ruler)
    {
        var list = new List<QuestEventModule>(modules.Where(mod => mod.CanBeTriggered() == true));

        if (list.Count > 0)
        {
            var selected = list[AzureRNG.PickRandomIndex(list.Count)];
            selected.Trigger(heroID);
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool GoQuestAI(int heroID, Ruler ruler)
    {
        // The same filtering and random pick as GoQuest, but DoQuest settles the outcome
        // synchronously.
        var list = new List<QuestEventModule>(modules.Where(mod => mod.CanBeTriggered() == true));

        if (list.Count > 0)
        {
            var selected = list[AzureRNG.PickRandomIndex(list.Count)];
            selected.DoQuest(heroID);
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
