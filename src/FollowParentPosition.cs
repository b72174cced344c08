/*
 * Places this object at an offset from another Transform's local position on the chosen axes. It
 * runs in Awake, again in Start, and from the inspector context menu.
 */
using UnityEngine;

public class FollowParentPosition : MonoBehaviour {
	
	public Transform parent;
	public Vector2 dif;
	
	public bool getX;
	public bool getY;
	
	Transform thisTrans;
	// Use this for initialization
	void Awake () {
		thisTrans = transform;
		
		setdif();
	}
	
	void Start ()
	{
		setdif();	
	}
	
	[ContextMenu("set dif")]
	void setdif()
	{
		// Example: with getX on, parent x 10 and dif.x 2 give x 12; with getY off, y is kept. The
		// two-value Vector3 sets local z to 0.
		float xPos = getX ? parent.localPosition.x + dif.x : thisTrans.localPosition.x;
		float yPos = getY ? parent.localPosition.y + dif.y : thisTrans.localPosition.y;
		
		thisTrans.localPosition = new Vector3(xPos, yPos);
	}
}
