/*
 * Base for menu panels. Subclasses implement Show and Hide as coroutines and report visibility
 * through ThrowMenuShownEvent.
 */
using UnityEngine;

public abstract class MainMenuGUIController : MonoBehaviour 
{
	public static event System.Action<MainMenuGUIController, bool> MenuShown = delegate{};
	
	protected void ThrowMenuShownEvent (MainMenuGUIController menu, bool shown)
	{
		MenuShown(menu, shown);
	}

	public abstract Coroutine Show ();
	public abstract Coroutine Hide ();
}
