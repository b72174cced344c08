/*
 * Plays meteors and counts how many play sequences are still running. Play runs one meteor by
 * index; PlayRandom reorders randomMeteors in place and launches all of them 0.2 to 0.3 s apart.
 * IsPlaying stays true while any sequence is unfinished.
 */
using UnityEngine;

public class WeatherMeteorController : MonoBehaviour
{
    public MeteorWeather[] meteors;
    public MeteorWeather[] randomMeteors;

    int playingCount;
    public bool IsPlaying { get { return playingCount > 0; } }

    void Start()
    {
    }

    System.Collections.IEnumerator StartPlaying(int index)
    {
        playingCount++;
        meteors[index].Play();
        while(meteors[index].IsPlaying)
            yield return new WaitForSeconds(.1f);
        playingCount--;
    }

    public void Play(int index)
    {
        StartCoroutine(StartPlaying(index));
    }

    public void PlayRandom()
    {
        StartCoroutine(StartPlayingRandom());
    }

    System.Collections.IEnumerator StartPlayingRandom()
    {
        playingCount++;
        for(int i = 0; i < randomMeteors.Length; ++i)
        {
            MeteorWeather tmp = randomMeteors[i];
            int randomIndex = AzureRNG.PickRandomIndex(randomMeteors.Length);
            randomMeteors[i] = randomMeteors[randomIndex];
            randomMeteors[randomIndex] = tmp;
        }
        for(int i = 0; i < randomMeteors.Length; ++i)
        {
            randomMeteors[i].Play();
            yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
        }
        // The random sequence counts as done once the last meteor is launched and its delay has
        // passed, not when that meteor stops.
        playingCount--;
    }
}
