/*
 * Plays one meteor: it resets and runs the tweener and the particles, plays the crash sound 0.05 s
 * before the tween ends, and keeps IsPlaying true until the particles stop.
 */
using UnityEngine;

public class MeteorWeather : MonoBehaviour
{
    public AzureTweener tweener;
    public ParticleSystem particle;
    bool isPlaying;
    public bool IsPlaying { get { return isPlaying; } }

    void Start()
    {
    }

    public void Play()
    {
        StartCoroutine(StartPlaying());
    }

    System.Collections.IEnumerator StartPlaying()
    {
        isPlaying = true;
        tweener.Reset();
        AzureSoundManager2D.PlaySFX("MeteorWind");
        tweener.Tween();
        particle.Play();
        yield return new WaitForSeconds(tweener.duration - 0.05f);
        AzureSoundManager2D.PlaySFX("MeteorCrash");
        while (particle.isPlaying)
            yield return null;
        // WeatherMeteorController polls this flag to know when the meteor has finished.
        isPlaying = false;
    }
}
