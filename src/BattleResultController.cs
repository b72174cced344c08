using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Azure.Tween.Function;

/// <summary>
/// The result screen of a campaign or quest battle: victory or defeat, then the rewards the
/// battle saved (gold, stone, crowns, and a quest's items) counting up. A tap then returns to
/// the world map, which pays out what Data saved. IsAnimating stays true from Show until the
/// world map is being loaded.
/// </summary>
public class BattleResultController : MonoBehaviour
{
	public UIPanel panel;
	public UILabel titleLabel;
	public UILabel goldLabel, stoneLabel, crownLabel, itemsLabel;
	public UILabel continueLabel;

	public float fadeDuration = 0.3f;
	public float countDuration = 1f;

	private bool isAnimating;

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	void Awake()
	{
		panel.alpha = 0;
		SetShown(false);
	}

	/// <summary>
	/// Quest result: the reward's resources, crowns and items.
	/// </summary>
	public void Show(bool isWin, BattleReward reward)
	{
		StartShowing(isWin, reward.ResourceReward, reward.Crown, reward.Items);
	}

	/// <summary>
	/// Campaign result: resources and crowns.
	/// </summary>
	public void Show(bool isWin, Resource resource, int crown)
	{
		StartShowing(isWin, resource, crown, null);
	}

	private void StartShowing(bool isWin, Resource resource, int crown, List<int> items)
	{
		if (isAnimating)
			return;

		isAnimating = true;
		StartCoroutine(Showing(isWin, resource, crown, items));
	}

	private IEnumerator Showing(bool isWin, Resource resource, int crown, List<int> items)
	{
		titleLabel.text = isWin ? "VICTORY" : "DEFEAT";
		goldLabel.text = "0";
		stoneLabel.text = "0";
		crownLabel.text = "0";
		itemsLabel.text = ItemNames(items);
		continueLabel.gameObject.SetActive(false);

		SetShown(true);
		AzureSoundManager2D.PlaySFX(isWin ? "SFX_SuccessAnthem" : "SFX_FailAnthem");

		float t = 0;
		while (t < fadeDuration)
		{
			t += Time.deltaTime;
			panel.alpha = Easing.QuadOut(t / fadeDuration);
			yield return null;
		}
		panel.alpha = 1;

		if (resource.gold != 0 || resource.stone != 0 || crown != 0)
		{
			AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		}

		t = 0;
		while (t < countDuration)
		{
			t += Time.deltaTime;
			float p = Easing.QuadOut(t / countDuration);
			goldLabel.text = ((int)Math.Round(resource.gold * p)).ToString();
			stoneLabel.text = ((int)Math.Round(resource.stone * p)).ToString();
			crownLabel.text = ((int)Math.Round(crown * p)).ToString();
			yield return null;
		}

		goldLabel.text = resource.gold.ToString();
		stoneLabel.text = resource.stone.ToString();
		crownLabel.text = crown.ToString();

		continueLabel.gameObject.SetActive(true);

		// A press that began before the counting ended does not count; the tap must start and end
		// on the finished screen.
		bool isPressed = false;
		while (true)
		{
			if (Input.GetMouseButtonDown(0))
				isPressed = true;
			else if (isPressed && Input.GetMouseButtonUp(0))
				break;
			yield return null;
		}

		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
		LoadingController.LoadLevel(ZenvonixConstants.SCENE_WORLD);

		isAnimating = false;
	}

	/// <summary>
	/// One item name a line, in the reward's order; none gives an empty text.
	/// </summary>
	private static string ItemNames(List<int> items)
	{
		if (items == null)
			return string.Empty;

		List<string> names = new List<string>(items.Count);
		for (int i = 0; i < items.Count; i++)
		{
			ItemData item;
			if (ZenvonixData.ItemDictionary.TryGetValue(items[i], out item))
				names.Add(item.Name);
		}
		return string.Join("\n", names.ToArray());
	}

	/// <summary>
	/// Shows or hides the panel; a panel on this object itself is only faded, so the component
	/// keeps running.
	/// </summary>
	private void SetShown(bool isShown)
	{
		if (panel.gameObject != gameObject)
			panel.gameObject.SetActive(isShown);
	}
}
