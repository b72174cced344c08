/*
 * Base class for weather effects: Start finds the shared BattleAnimationController once for all
 * subclasses and marks the instance initialized; Play does nothing here.
 */
using UnityEngine;

public class WeatherAnimation : MonoBehaviour
{
    protected bool isPlaying;
    public bool IsPlaying { get { return isPlaying; } }

    protected static BattleAnimationController battleAnim;

    protected bool initialized = false;

    protected virtual void Start()
    {
        if (!battleAnim) battleAnim = FindObjectOfType<BattleAnimationController>();
        initialized = true;
    }

    public virtual void Play(WeatherResult weather)
    {
    }
}
