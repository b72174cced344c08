/*
 * Holds the units affected and killed by weather, a text per unit and the current weather value.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeatherResult {
	public List<InGameCharacter> affectedUnits;
	public List<InGameCharacter> killedUnits;
	public Dictionary<InGameCharacter, string> text;
	public int currentWeather;

	public WeatherResult()
	{
		this.text = new Dictionary<InGameCharacter, string>();
	}
}
