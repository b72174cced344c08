// Stand-in for NGUI's UICenterOnChild: keeps the child it centres on and its finished callback; no drag reaches it here.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject = null;

	/// <summary>
	/// The child last centred on, or null.
	/// </summary>
	public GameObject centeredObject
	{
		get
		{
			return mCenteredObject;
		}
	}
}
