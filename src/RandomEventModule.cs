/*
 * Contract for a random event: an eligibility check and a coroutine-starting trigger.
 */
using UnityEngine;

public abstract class RandomEventModule : MonoBehaviour
{
    public abstract bool CanBeTriggered();
    public abstract Coroutine Trigger();
}
