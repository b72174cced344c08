using UnityEngine;
using System.Collections;

/// <summary>
/// The equipment screen of the main menu, opened by MainMenuButton SHOW_EQUIPMENT and closed by
/// HIDE_EQUIPMENT: fades its panel in and out. A Show or Hide during a fade turns the fade round.
/// </summary>
public class MainEquipmentMenuController : MonoBehaviour
{
	public UIPanel panel;

	private bool isAnimating;
	private bool shouldShow;
	private float t;

	public void Show()
	{
		shouldShow = true;
		if (!isAnimating)
		{
			StartCoroutine(Interpolate());
		}
	}

	public void Hide()
	{
		shouldShow = false;
		if (!isAnimating)
		{
			StartCoroutine(Interpolate());
		}
	}

	IEnumerator Interpolate()
	{
		isAnimating = true;
		panel.gameObject.SetActive(true);

		float dur = 0.2f;
		while (shouldShow ? t < dur : t > 0)
		{
			t += shouldShow ? Time.deltaTime : -Time.deltaTime;
			if (shouldShow ? t > dur : t < 0)
			{
				t = shouldShow ? dur : 0;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		panel.gameObject.SetActive(shouldShow);
		isAnimating = false;
	}
}
