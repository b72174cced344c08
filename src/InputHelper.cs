using UnityEngine;

/// <summary>
/// The first finger (AzureInput slot 0) as properties, with a switch that hides dragging, for
/// example during the tutorial (AndroidBackButtonController.CheckTutorial).
/// </summary>
public static class InputHelper
{
	private static bool dragDisabled;

	public static Vector3 TapPosition
	{
		get
		{
			return AzureInput.TapPosition(0);
		}
	}

	public static bool IsTapping
	{
		get
		{
			return AzureInput.IsTapping(0);
		}
	}

	/// <summary>
	/// Always false while DisableDrag(true) holds.
	/// </summary>
	public static bool IsDragging
	{
		get
		{
			return !dragDisabled && AzureInput.IsDragging(0);
		}
	}

	public static bool IsReleasing
	{
		get
		{
			return AzureInput.IsReleasing(0);
		}
	}

	public static void DisableDrag(bool disable)
	{
		dragDisabled = disable;
	}
}
