using UnityEngine;

/// <summary>
/// Keeps the tk2d sprites under this object drawn in order with NGUI. NGUI draws its panels from
/// startingRenderQueue upwards, one queue step per depth, while a tk2d sprite draws with its
/// material's queue; so each sprite gets the queue just above the NGUI widget it stands on, and
/// sprites later in the hierarchy one step more, to keep their order among themselves.
/// </summary>
public class Tk2dNGUIDrawOrder : MonoBehaviour {

	/// <summary>
	/// The NGUI widget the sprites are drawn above (a slot's circle, for example).
	/// </summary>
	public UIWidget widget;

	/// <summary>
	/// The queue NGUI starts its panels at; 3000 is NGUI's own default.
	/// </summary>
	public int startingRenderQueue = 3000;

	/// <summary>
	/// Sets the render queue of every tk2d sprite renderer on this object and below it. Callers
	/// set the material's shader (and with it the shader's own queue) first, and this puts the
	/// queue back in NGUI's order. includeInactive also orders sprites that are switched off now,
	/// so they come back in order when shown.
	/// </summary>
	public void UpdateDrawOrder(bool includeInactive) {
		int queue = startingRenderQueue + (widget != null ? widget.depth : 0) + 1;
		
		tk2dBaseSprite [] sprites = GetComponentsInChildren<tk2dBaseSprite>(includeInactive);
		
		for (int i = 0; i < sprites.Length; i++) {
			Renderer spriteRenderer = sprites[i].GetComponent<Renderer>();
			
			// A sprite without a renderer draws nothing, so it has no order to keep.
			if (spriteRenderer == null) {
				continue;
			}
			
			spriteRenderer.material.renderQueue = queue + i;
		}
	}
}
