using UnityEngine;

/// <summary>
/// A page tab of the hero gallery; reports its page number, counted from 1.
/// </summary>
public class SelectHeroPageButton : MonoBehaviour {
	public static event System.Action<int> ButtonPressed;

	public int page = 1;

	void OnClick()
	{
		if (ButtonPressed != null)
		{
			ButtonPressed(page);
		}
	}
}
