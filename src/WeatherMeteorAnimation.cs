/*
 * Plays the meteor weather. It starts a random meteor shower, then for each affected unit outside
 * the reserve fires the meteor for that unit's slot together with its damage animation, pausing
 * 0.2 to 0.4 s between units. The skill name is hidden only after every meteor has finished.
 */
using UnityEngine;

public class WeatherMeteorAnimation : WeatherAnimation
{
    public WeatherMeteorController meteorController;
    

    public override void Play(WeatherResult weather)
    {
        StartCoroutine(StartPlaying(weather));
    }

    System.Collections.IEnumerator StartPlaying(WeatherResult weather)
    {
        isPlaying = true;
        if (!initialized) Start();
        float staggerDuration = 0.5f;
        int currentWeather = weather.currentWeather;
        battleAnim.ShowSkillName("VOLCANIC rAIN");
        yield return new WaitForSeconds(.2f);
        meteorController.PlayRandom();
        for (int i = 0; i < weather.affectedUnits.Count; ++i)
        {
            if (weather.affectedUnits[i].Position.range != BattlePosition.RANGE.RESERVE)
            {
                int index = GetIndex(weather.affectedUnits[i].Position);
                meteorController.Play(index);
                battleAnim.StartCoroutine(battleAnim.PlayDamaged(weather.affectedUnits[i], weather.text[weather.affectedUnits[i]], staggerDuration, i, 0.28f, currentWeather != (int)BattleWeather.WEATHER.SANDSTORM));
            }
            float delay = Random.Range(0.2f, 0.4f);
            yield return new WaitForSeconds(delay);
        }
        // meteorController counts both the shower and each slot meteor, so this loop waits for all
        // of them.
        while (meteorController.IsPlaying)
            yield return new WaitForSeconds(.1f);
        battleAnim.HideSkillName();
        isPlaying = false;
    }

    int GetIndex(BattlePosition pos)
    {
        // Slot index: a position above y = 0 gives 0 for an ally or 4 for an enemy, otherwise 1 or
        // 5, and 2 is added when Range is not 0; for example, an enemy below the center at a
        // nonzero range gets 5 + 2 = 7.
        int index = 0;
        if (pos.transform.position.y > 0)
        {
            index = pos.Character.isEnemy ? 4 : 0;
        }
        else
        {
            index = pos.Character.isEnemy ? 5 : 1;
        }
        index += pos.Range == 0 ? 0 : 2;
        return index;
    }
}
