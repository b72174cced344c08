/*
 * Once the tutorial is finished, listens for ruler changes and, when ruler 0 takes its turn, may
 * start one random event: the player must own the leprechaun, pass a roll against
 * LEPRECHAUN_EVENT_RATE, and at least one module must report CanBeTriggered.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomEventController : MonoBehaviour
{
    public RandomEventModule[] modules;
    
    WorldController world;
    bool isLoaded;
    List<RandomEventModule> availableModules;

    void OnDestroy()
    {
        // Unsubscribes only if Start subscribed; otherwise world was never set.
        if (isLoaded)
        {
            world.RulerChanged -= HandleTurnChanged;
        }
    }

    void Start()
    {
        if (Data.IsFinishedTutorial())
        {
            world = WorldController.Instance;
            availableModules = new List<RandomEventModule>(modules.Length);
            world.RulerChanged += HandleTurnChanged;
            isLoaded = true;
        }
    }

    void HandleTurnChanged(Ruler ruler)
    {
        if (ruler == world.GetRuler(0))
        {
            TryTriggerEvent();
        }
    }

    void TryTriggerEvent()
    {
        // check leprechaun ownership
        if (!LeprechaunController.IsLeprechaunInPlayer())
        {
            return;
        }

        // random check YES/NO
        var success = AzureRNG.TryChance(ZenvonixConstants.LEPRECHAUN_EVENT_RATE);
        if (!success)
        {
            return;
        }

        // availableModules persists across turns and is reconciled on each call: newly eligible
        // modules are appended once and ineligible ones removed, so the pick below sees no
        // duplicates.
        for (int i = 0; i < modules.Length; i++)
        {
            var e = modules[i];
            if (e.CanBeTriggered())
            {
                if (!availableModules.Contains(e))
                    availableModules.Add(e);
            }
            else
            {
                availableModules.Remove(e);
            }
        }

        if (availableModules.Count > 0)
        {
            int i = AzureRNG.PickRandomIndex(availableModules.Count);
            availableModules[i].Trigger();
        }
    }
}
