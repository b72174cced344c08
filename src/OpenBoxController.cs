using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows an opened box: the closed chest first, then, on a tap of the OpenBoxButton, what it held
/// (an equipment item, or a hero for the character chest); the next tap closes it and calls back.
/// It is the listener of ShopChestController.BoxPurchased. Boxes given while one is showing wait
/// their turn.
/// </summary>
public class OpenBoxController : MonoBehaviour
{
	public UIPanel panel;
	public UISprite chest;
	public UISprite itemSprite;
	public UISprite heroSprite;
	public UILabel itemName;

	private readonly Queue<BoxAnimData> boxes = new Queue<BoxAnimData>();
	private readonly Queue<Action> callbacks = new Queue<Action>();
	private bool isPlaying;
	private bool pressed;

	void Awake()
	{
		ShopChestController.BoxPurchased += Animate;
		OpenBoxButton.ButtonPressed += HandleButtonPressed;
	}

	void OnDestroy()
	{
		ShopChestController.BoxPurchased -= Animate;
		OpenBoxButton.ButtonPressed -= HandleButtonPressed;
	}

	void HandleButtonPressed()
	{
		pressed = true;
	}

	/// <summary>
	/// Shows the box with the chest sprite chestSprite (a ZenvonixConstants.CHEST_SPRITE_NAMES
	/// value) holding id: a hero unit id for the character chest, else an equipment id. done is
	/// called once the player has closed it.
	/// </summary>
	public void Animate(string chestSprite, int id, Action done)
	{
		boxes.Enqueue(new BoxAnimData(chestSprite, id));
		callbacks.Enqueue(done);
		if (!isPlaying)
		{
			StartCoroutine(PlayBoxes());
		}
	}

	IEnumerator PlayBoxes()
	{
		isPlaying = true;
		while (boxes.Count > 0)
		{
			BoxAnimData box = boxes.Dequeue();
			Action done = callbacks.Dequeue();
			yield return StartCoroutine(PlayBox(box));
			if (done != null)
			{
				done();
			}
		}
		isPlaying = false;
	}

	IEnumerator PlayBox(BoxAnimData box)
	{
		chest.spriteName = box.box;
		chest.gameObject.SetActive(true);
		itemSprite.gameObject.SetActive(false);
		heroSprite.gameObject.SetActive(false);
		itemName.gameObject.SetActive(false);
		yield return StartCoroutine(Fade(true));

		yield return StartCoroutine(WaitPress());

		AzureSoundManager2D.PlaySFX("SFX_Chest");
		chest.gameObject.SetActive(false);
		if (box.box == ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER])
		{
			string heroName = ZenvonixData.UnitDictionary[box.id].Name;
			heroSprite.spriteName = heroName;
			heroSprite.gameObject.SetActive(true);
			itemName.text = heroName.Capitalize();
		}
		else
		{
			EquipmentData data = ZenvonixData.EquipmentDictionary[box.id];
			if (itemSprite.atlas == null || itemSprite.atlas.name != data.AtlasName)
			{
				itemSprite.atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", data.AtlasName));
			}
			itemSprite.spriteName = data.Name + ".psd";
			itemSprite.gameObject.SetActive(true);
			itemName.text = data.Name.Capitalize();
		}
		itemName.gameObject.SetActive(true);

		yield return StartCoroutine(WaitPress());

		yield return StartCoroutine(Fade(false));
	}

	/// <summary>
	/// Waits for the next tap of the OpenBoxButton; taps before the wait began do not count.
	/// </summary>
	IEnumerator WaitPress()
	{
		pressed = false;
		while (!pressed)
		{
			yield return null;
		}
		pressed = false;
	}

	IEnumerator Fade(bool show)
	{
		panel.gameObject.SetActive(true);
		float t = 0;
		float dur = 0.2f;
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			panel.alpha = show ? t / dur : 1 - t / dur;
			yield return null;
		}
		panel.gameObject.SetActive(show);
	}
}
