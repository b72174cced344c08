/*
 * During a tutorial step, enabling this object sets drag input from the two flags and, one frame
 * later, turns off the BoxColliders of the buttons and deactivates the blockers. OnDisable turns
 * both lists back on at once, but it does not restore drag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DisableAttributesInTutorial : MonoBehaviour {
	[SerializeField]
	private List<GameObject> buttons;
	
	[SerializeField]
	private List<GameObject> blocker;
	
	[SerializeField]
	private bool enableDrag = false;	//ini enable drag
	
	[SerializeField]
	private bool disableDrag = false;	//ini disable drag
	
	void OnEnable () 
	{
		if(enableDrag)
		{
			InputHelper.DisableDrag(false);
		}
		
		// If both flags are set, drag ends up disabled because this call runs second.
		if(disableDrag)
		{
			InputHelper.DisableDrag(true);
		}
		
		StartCoroutine (Wait ());
	}

	IEnumerator Wait(){

		yield return null;

		EnableAndDisableCollider(buttons, false);
	
		EnableAndDisableObjects(blocker, false);
	}

	void OnDisable()
	{		
		EnableAndDisableCollider(buttons, true);
		
		EnableAndDisableObjects(blocker, true);
	}
	
	private void EnableAndDisableCollider(List<GameObject> list, bool status)
	{
		foreach(GameObject item in list)
		{
			// Each entry must have a BoxCollider, or GetComponent returns null and this line
			// throws.
			item.GetComponent<BoxCollider>().enabled = status;
		}
	}
	
	private void EnableAndDisableObjects(List<GameObject> list, bool status)
	{
		foreach(GameObject item in list)
		{
			item.SetActive(status);
		}
	}
}
