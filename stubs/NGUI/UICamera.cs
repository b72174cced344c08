// Stand-in for NGUI's UICamera: holds the input switches and hands the start's taps to widgets as NGUI events.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	public bool useMouse = true;
	public bool useTouch = true;

	/// <summary>
	/// The first UICamera in the scene, or null.
	/// </summary>
	public static UICamera eventHandler
	{
		get
		{
			list.RemoveAll(c => c == null);
			return list.Count > 0 ? list[0] : null;
		}
	}

	void Awake()
	{
		// A phone has no mouse: NGUI reads touches only there.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			useMouse = false;
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Delivers a tap on target as NGUI does: OnPress(true), OnPress(false), then OnClick, to every
	/// script on target that has the method. Nothing is delivered, and false returned, when target
	/// is missing or inactive in the hierarchy, when its collider is off or its UIButton is not
	/// enabled, or when UICameras exist but none is enabled with useMouse or useTouch on. With no
	/// UICamera at all the tap is delivered.
	/// </summary>
	public static bool Tap(GameObject target)
	{
		if (target == null || !target.activeInHierarchy)
			return false;

		list.RemoveAll(c => c == null);
		UICamera taker = null;
		for (int i = 0; i < list.Count && taker == null; i++)
		{
			UICamera cam = list[i];
			if (cam.enabled && cam.gameObject.activeInHierarchy && (cam.useMouse || cam.useTouch))
				taker = cam;
		}
		if (list.Count > 0 && taker == null)
			return false;

		Collider col = target.GetComponent<Collider>();
		if (col != null && !col.enabled)
			return false;
		UIButton button = target.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return false;

		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
