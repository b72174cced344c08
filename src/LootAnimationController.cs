/*
 * Plays loot pickup animations from a pool of child LootAnimation objects through a static
 * singleton. Show takes the first idle pooled animation, starts it with the chosen sprite at a
 * world position and queues the coroutine it returns. A single WaitAnimation coroutine drains that
 * queue and keeps IsAnimating true until every queued animation has finished. If every pooled
 * animation is busy, the request is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootAnimationController : MonoBehaviour {
    public enum SPRITES {
        EMERALDS,
        EMERALD1,
        EMERALD2
    }

    public Sprite[] sprites;

    LootAnimation[] anims;

    static LootAnimationController instance;
    public static LootAnimationController Instance { get { return instance; } }

    List<Coroutine> routines;

    bool isAnimating;
    public static bool IsAnimating { get { return instance.isAnimating; } }

    void Awake () {
        instance = this;
        routines = new List<Coroutine> (4);
    }

    void Start () {
        anims = GetComponentsInChildren<LootAnimation> (true);
    }

    void OnDestroy () {
        instance = null;
    }

    LootAnimation GetFreeAnimation () {
        for (int a = 0; a < anims.Length; a++) {
            if (!anims[a].IsAnimating) {
                return anims[a];
            }
        }
        return null;
    }

    public static void Show (SPRITES sprite, Vector3 pos) {
        instance.Animate (sprite, pos);
    }

    public static void Show (int sprite, Vector3 pos) {
        instance.Animate (sprite, pos);
    }

    IEnumerator WaitAnimation () {
        isAnimating = true;
        // Each pass waits on the oldest routine, so routines added during the wait are still
        // drained before isAnimating clears.
        while (routines.Count > 0) {
            yield return routines[0];
            routines.RemoveAt (0);
        }
        isAnimating = false;
    }

    void Animate (int sprite, Vector3 pos) {
        LootAnimation anim = GetFreeAnimation ();
        if (anim != null) {
            routines.Add (anim.Show (sprites[sprite], pos));
            // Only one drain coroutine runs at a time, so a new request joins the running queue
            // instead of starting a second one.
            if (!isAnimating) {
                StartCoroutine (WaitAnimation ());
            }
        }
    }

    void Animate (SPRITES sprite, Vector3 pos) {
        Animate ((int) sprite, pos);
    }
}
