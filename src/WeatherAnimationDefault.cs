/*
 * Plays a particle weather effect named by weatherName. It shows the name, plays the matching
 * sound, and after 0.9 s starts the damage animation on each affected unit outside the reserve,
 * each with a random delay of 0.5 to 1.2 s.
 */
using UnityEngine;

public class WeatherAnimationDefault : WeatherAnimation
{
    public string weatherName;
    public ParticleSystem particle;

    public override void Play(WeatherResult weather)
    {
        StartCoroutine(StartPlaying(weather));
    }

    System.Collections.IEnumerator StartPlaying(WeatherResult weather)
    {
        isPlaying = true;
        // Play can run before Start, so the shared animation controller is looked up here when
        // needed.
        if (!initialized) Start();
        battleAnim.ShowSkillName(weatherName);
        AzureSoundManager2D.PlaySFX(weatherName);
        particle.Play();
        yield return new WaitForSeconds(.9f);
        float duration = 1;
        int currentWeather = weather.currentWeather;
        for (int i = 0; i < weather.affectedUnits.Count; ++i)
        {
            float delay = Random.Range(.5f,1.2f);
            // The final argument passed is false only during a sandstorm.
            if (weather.affectedUnits[i].Position.range != BattlePosition.RANGE.RESERVE)
                battleAnim.StartCoroutine(battleAnim.PlayDamaged(weather.affectedUnits[i], weather.text[weather.affectedUnits[i]], duration, i, delay, currentWeather != (int)BattleWeather.WEATHER.SANDSTORM));
        }
        yield return new WaitForSeconds(duration);
        while (particle.isPlaying) // volcanic rain is a bit longer, so maybe be safe here
            yield return new WaitForSeconds(.1f);
        battleAnim.HideSkillName();
        isPlaying = false;
    }
}
