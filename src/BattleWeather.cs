using UnityEngine;

/// <summary>
/// The weather over the battlefield. Its WEATHER numbers are the weather ids of
/// ZenvonixConstants (WEATHER_ACID to WEATHER_MIST), so they compare with Communicator's int
/// weather; SANDSTORM is a weather no region has, the one whose hits do not knock units back. On
/// the battle scene it shows the weather's particles when the battle's region has its weather
/// active, as a fortress does on the world map.
/// </summary>
public class BattleWeather : MonoBehaviour
{
	public enum WEATHER
	{
		NONE = 0,
		ACID_RAIN = 1,
		VOLCANIC_RAIN = 2,
		SNOWSTORM = 3,
		MIASMA = 4,
		SANDSTORM = 5,
	}

	void Start()
	{
		int weather = Communicator.CurrentWeather;

		if (weather <= (int)WEATHER.NONE || weather != Communicator.CurrentRegion)
			return;

		GameObject prefab = Resources.Load("Prefabs/WeatherParticles/WeatherParticle" + weather) as GameObject;

		if (prefab == null)
			return;

		GameObject particles = Instantiate(prefab);
		particles.transform.parent = transform;
		particles.transform.localPosition = Vector3.zero;
	}
}
