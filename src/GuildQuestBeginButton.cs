using UnityEngine;
using System;

/// <summary>
/// The begin button of the guild quest panel; GuildQuestController spends the EP and starts the
/// quest with the hero picked.
/// </summary>
public class GuildQuestBeginButton : MonoBehaviour
{
	public static event Action ButtonPressed;

	void Start()
	{

	}

	void OnClick()
	{
		if (ButtonPressed != null)
			ButtonPressed();
	}
}
