using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a normal or safe fusion: the two pieces fly together, then the new item shows with
/// "FUSION SUCCESS", or "FUSION FAILED" shows, with the kept item after a safe fusion. It stays
/// on screen until Hide.
/// </summary>
public class FusionAnimationController : MonoBehaviour {

	public AzureTweener[] positionTweeners;
	public AzureTweener scaleTweener;

	public UISprite[] items;
	public UISprite itemResult;

	public UILabel fusionResult;
	public ParticleSystem effect;
	public ParticleSystem fireworks;
	public UIWidget lightDecor;

	public UIPanel panel;

	private bool isPlaying;
	private bool isAnimating;

	/// <summary>
	/// True from Play until the result is fully shown.
	/// </summary>
	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	void Show () {
		if (!isAnimating)
		{
			StartCoroutine(StartShowing());
		}
	}

	public void Hide () {
		if (!isAnimating)
		{
			StartCoroutine(StartHiding());
		}
	}

	IEnumerator StartShowing () {
		isAnimating = true;
		panel.alpha = 0;
		panel.gameObject.SetActive (true);

		float dur = 0.2f;
		float t = 0;

		while(t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		isAnimating = false;
	}

	IEnumerator StartHiding () {
		isAnimating = true;
		float dur = 0.2f;
		float t = 0;

		while(t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}

		panel.gameObject.SetActive (false);
		yield return null;
		isAnimating = false;
	}

	/// <summary>
	/// Plays the fusion of two pieces of fusedID; it succeeded when newItemID differs from
	/// fusedID (see PlayerController.Fuse). Ignored while a fusion is playing.
	/// </summary>
	public void Play (int fusedID, int newItemID, bool isSafe) {
		if (!isPlaying)
		{
			StartCoroutine(StartPlaying(fusedID, newItemID, isSafe));
		}
	}

	IEnumerator StartPlaying (int fusedID, int newItemID, bool isSafe) {
		isPlaying = true;
		bool success = newItemID != fusedID;

		Show();
		for (int i = 0; i < items.Length; i++)
		{
			UpdateSpriteImage(items[i], fusedID);
			items[i].gameObject.SetActive(true);
		}
		for (int i = 0; i < positionTweeners.Length; i++)
		{
			positionTweeners[i].gameObject.SetActive(true);
			positionTweeners[i].Reset();
		}
		scaleTweener.gameObject.SetActive(false);
		itemResult.gameObject.SetActive(false);
		fusionResult.gameObject.SetActive(false);
		lightDecor.gameObject.SetActive(false);

		while (isAnimating) //wait for showing animation
		{
			yield return null;
		}
		yield return new WaitForSeconds(1);

		for (int i = 0; i < positionTweeners.Length; i++)
		{
			positionTweeners[i].Tween();
		}
		AzureSoundManager2D.PlaySFX ("SFX_Fusion");
		yield return StartCoroutine(WaitTweeners());

		effect.Play();
		AzureSoundManager2D.PlaySFX ("SFX_Chest");
		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < items.Length; i++)
		{
			items[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < positionTweeners.Length; i++)
		{
			positionTweeners[i].gameObject.SetActive(false);
		}

		fusionResult.gameObject.SetActive(true);
		fusionResult.alpha = 1;
		if (success)
		{
			// The new item grows in under the fireworks.
			UpdateSpriteImage(itemResult, newItemID);
			itemResult.gameObject.SetActive(true);
			scaleTweener.gameObject.SetActive(true);
			scaleTweener.Reset();
			scaleTweener.Tween();

			AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
			lightDecor.gameObject.SetActive(true);
			fireworks.Play();
			fusionResult.text = "FUSION SUCCESS";

			while (scaleTweener.IsTweening)
			{
				yield return new WaitForSeconds(0.1f);
			}
			while (fireworks.isPlaying)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		else
		{
			// A safe fusion gives its pieces back; a normal one has lost them.
			AzureSoundManager2D.PlaySFX("SFX_NextFail");
			fusionResult.text = "FUSION FAILED";
			if (isSafe)
			{
				UpdateSpriteImage(itemResult, fusedID);
				itemResult.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(0.5f);
		}

		isPlaying = false;
	}

	IEnumerator WaitTweeners () {
		bool tweening = true;
		while (tweening)
		{
			tweening = false;
			for (int i = 0; i < positionTweeners.Length; i++)
			{
				tweening |= positionTweeners[i].IsTweening;
			}
			if (tweening)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	void UpdateSpriteImage (UISprite sprite, int id) {
		EquipmentData eData = ZenvonixData.EquipmentDictionary[id];
		if (sprite.atlas == null || sprite.atlas.name != eData.AtlasName)
		{
			sprite.atlas = Resources.Load<UIAtlas> (string.Format("Atlas/{0}", eData.AtlasName));
		}
		sprite.spriteName = eData.Name + ".psd";
	}
}
