using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The marks of a tactic on the world map (riot, assassinate): an icon over each fortress the
/// tactic can target while its mode is on, and the tactic's animation on the chosen fortress with
/// its outcome. The outcome itself is rolled and applied by WorldController before the animation
/// plays.
/// </summary>
public abstract class TacticAnimationController : MonoBehaviour
{
	/// <summary>
	/// The icon copied once per fortress, the first time that fortress needs one.
	/// </summary>
	public GameObject iconPrefab;
	/// <summary>
	/// Where an icon sits from its fortress; the negative z puts it in front of the map.
	/// </summary>
	public Vector3 iconOffset = new Vector3(0, 40, -100);
	/// <summary>
	/// The outcome text shown over the fortress at the end of the animation.
	/// </summary>
	public tk2dTextMesh resultText;
	public Vector3 resultOffset = new Vector3(0, 80, -100);
	public Color successColor = Color.white;
	public Color failColor = Color.red;
	public float popDuration = 0.25f;
	public float shakeDuration = 0.6f;
	public float resultDuration = 1f;

	private Dictionary<Fortress, GameObject> icons = new Dictionary<Fortress, GameObject>();

	public void ShowIcon(Fortress f)
	{
		GameObject icon = GetIcon(f);
		icon.transform.localScale = Vector3.one;
		icon.SetActive(true);
	}

	public void HideIcon(Fortress f)
	{
		GameObject icon;
		if (icons.TryGetValue(f, out icon) && icon != null)
			icon.SetActive(false);
	}

	/// <summary>
	/// Keeps only the chosen fortress's icon, so the camera move shows the target alone.
	/// </summary>
	public void HideAllExcept(Fortress f)
	{
		foreach (KeyValuePair<Fortress, GameObject> pair in icons)
		{
			if (pair.Key != f && pair.Value != null)
				pair.Value.SetActive(false);
		}
	}

	public void HideAll()
	{
		foreach (GameObject icon in icons.Values)
		{
			if (icon != null)
				icon.SetActive(false);
		}
		if (resultText)
			resultText.gameObject.SetActive(false);
	}

	/// <summary>
	/// The icon pops and shakes on the fortress; then on success the fortress flashes (Flash) and the outcome text shows for
	/// resultDuration. The icon stays until HideAll.
	/// </summary>
	public Coroutine PlayAnimation(Fortress f, bool success)
	{
		return StartCoroutine(Play(f, success));
	}

	IEnumerator Play(Fortress f, bool success)
	{
		GameObject icon = GetIcon(f);
		Transform tr = icon.transform;
		Vector3 basePos = tr.position;
		icon.SetActive(true);

		float t = 0;
		while (t < popDuration)
		{
			t += Time.deltaTime;
			if (t > popDuration)
				t = popDuration;
			// Grows past its size and settles back: 0 -> 1.2 -> 1.
			float k = t / popDuration;
			float scale = k < 0.7f ? k / 0.7f * 1.2f : 1.2f - (k - 0.7f) / 0.3f * 0.2f;
			tr.localScale = Vector3.one * scale;
			yield return null;
		}

		AzureSoundManager2D.PlaySFX("SFX_Assign");
		t = 0;
		while (t < shakeDuration)
		{
			t += Time.deltaTime;
			if (t > shakeDuration)
				t = shakeDuration;
			// Four quick shakes of 6 units that die out.
			float shake = Mathf.Sin(t / shakeDuration * (float)System.Math.PI * 8) * 6 * (1 - t / shakeDuration);
			tr.position = basePos + new Vector3(shake, 0, 0);
			yield return null;
		}
		tr.position = basePos;

		Coroutine flash = null;
		if (success)
		{
			flash = Flash(f);
			AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
		}
		else
			AzureSoundManager2D.PlaySFX("SFX_FailAnthem");

		if (resultText)
		{
			resultText.text = success ? SuccessText : "FAILED";
			resultText.color = success ? successColor : failColor;
			resultText.transform.position = f.transform.position + resultOffset;
			resultText.gameObject.SetActive(true);
		}

		if (flash != null)
			yield return flash;
		yield return new WaitForSeconds(resultDuration);

		if (resultText)
			resultText.gameObject.SetActive(false);
	}

	/// <summary>
	/// The fortress's flash on success.
	/// </summary>
	protected abstract Coroutine Flash(Fortress f);

	/// <summary>
	/// The outcome text on success.
	/// </summary>
	protected abstract string SuccessText { get; }

	GameObject GetIcon(Fortress f)
	{
		GameObject icon;
		if (!icons.TryGetValue(f, out icon) || icon == null)
		{
			icon = Instantiate(iconPrefab);
			icon.name = iconPrefab.name + " " + f.name;
			icon.transform.parent = transform;
			icon.SetActive(false);
			icons[f] = icon;
		}
		icon.transform.position = f.transform.position + iconOffset;
		return icon;
	}
}
