using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Puts the battlefield's two pictures on the field: the backdrop and the foreground that
/// ZenvonixConstants.BACKGROUND_FILENAME pairs for the battle's region (PvP and dungeon have
/// their own pairs). It loads them when the battle starts and again whenever
/// InGameInputController.BattlefieldChanged reports a new dungeon wave, one picture a frame,
/// and raises FieldLoaded after each, so a field change raises it twice.
/// </summary>
public class BackgroundLoader : MonoBehaviour
{
	public static event Action FieldLoaded;

	/// <summary>
	/// The backdrop (the pair's Key) and the foreground (its Value).
	/// </summary>
	public Renderer backdrop, foreground;

	/// <summary>
	/// Resources folder of the field pictures.
	/// </summary>
	public string folder = "Backgrounds/";

	private Coroutine loading;

	void Start()
	{
		InGameInputController.BattlefieldChanged += HandleBattlefieldChanged;
		loading = StartCoroutine(LoadField());
	}

	void OnDestroy()
	{
		InGameInputController.BattlefieldChanged -= HandleBattlefieldChanged;
	}

	/// <summary>
	/// The argument is true on a normal dungeon wave and false on a boss wave; either way the
	/// pictures follow the region RandomizeField has just set.
	/// </summary>
	void HandleBattlefieldChanged(bool isNormalWave)
	{
		if (loading != null)
			StopCoroutine(loading);

		loading = StartCoroutine(LoadField());
	}

	private IEnumerator LoadField()
	{
		KeyValuePair<string, string> field;
		bool hasField = ZenvonixConstants.BACKGROUND_FILENAME.TryGetValue(FieldRegion(), out field);

		// A region without pictures keeps the current ones, but both loads are still reported so
		// nothing waiting on them hangs.
		if (hasField)
			SetPicture(backdrop, field.Key);
		yield return null;
		RaiseFieldLoaded();

		if (hasField)
			SetPicture(foreground, field.Value);
		yield return null;
		RaiseFieldLoaded();

		loading = null;
	}

	/// <summary>
	/// PvP has its own field; the dungeon's normal waves (region 0) use the dungeon's.
	/// </summary>
	private static int FieldRegion()
	{
		if (Communicator.IsPVP)
			return (int)ZenvonixConstants.REGION.PVP;

		int region = Communicator.CurrentRegion;

		if (Communicator.IsDungeon && !ZenvonixConstants.BACKGROUND_FILENAME.ContainsKey(region))
			return (int)ZenvonixConstants.REGION.DUNGEON;

		return region;
	}

	private void SetPicture(Renderer layer, string pictureName)
	{
		if (layer == null)
			return;

		layer.material.mainTexture = Resources.Load(folder + pictureName, typeof(Texture)) as Texture;
	}

	private static void RaiseFieldLoaded()
	{
		if (FieldLoaded != null)
			FieldLoaded();
	}
}
