// Stand-in for NGUI's UIPanel: keeps its own alpha and flags; draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// The panel's own alpha, apart from its widgets' colors.
	/// </summary>
	public float alpha = 1f;
	public bool widgetsAreStatic;

	/// <summary>
	/// Rebuilds the panel's geometry; nothing to rebuild here.
	/// </summary>
	public void Refresh()
	{
	}
}
