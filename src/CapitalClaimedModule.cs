/*
 * Plays a capital-claimed effect whenever WorldController raises CapitalClaimed. Both particle
 * systems are moved onto the claimed fortress and the explosion plays with a crash sound. Only
 * when the player made the claim does the reward effect follow, and it starts once the explosion
 * has finished.
 */
using UnityEngine;
using System.Collections;

public class CapitalClaimedModule : MonoBehaviour
{
    public ParticleSystem explosion;
    public ParticleSystem reward;

    // Use this for initialization
    void Start()
    {
        WorldController.Instance.CapitalClaimed += HandleCapitalClaimed;
    }

    void OnDestroy()
    {
        WorldController.Instance.CapitalClaimed -= HandleCapitalClaimed;
    }

    void HandleCapitalClaimed (Fortress fort, bool isPlayer)
    {
        explosion.transform.position = fort.transform.position + new Vector3 (0, 0, -100);
        reward.transform.position = explosion.transform.position;
        StartCoroutine (Show (isPlayer));
    }

    IEnumerator Show(bool isPlayer)
    {
        Coroutine explode = StartCoroutine (PlayAndDisable (explosion));
        AzureSoundManager2D.PlaySFX ("MeteorCrash");

        if (isPlayer)
        {
            // Waiting on the explosion coroutine means the reward starts only after the explosion
            // has stopped playing and been deactivated.
            yield return explode;
            StartCoroutine (PlayAndDisable (reward));
            AzureSoundManager2D.PlaySFX ("SFX_ResourceGet");
        }
    }

    IEnumerator PlayAndDisable(ParticleSystem particle)
    {
        // The object is switched on before Play and off once isPlaying turns false, so each effect
        // stays hidden between claims.
        particle.gameObject.SetActive (true);
        particle.Play ();

        while (particle.isPlaying)
        {
            yield return null;
        }

        particle.gameObject.SetActive (false);
    }
}
