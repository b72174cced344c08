/*
 * Waits one frame after Start, then activates every object in toEnable.
 */
using UnityEngine;
using System.Collections;

public class NguiTest : MonoBehaviour
{	
	public GameObject[] toEnable;

	// Use this for initialization
	IEnumerator Start ()
	{
		yield return null;
		for (int i = 0; i < toEnable.Length; i++)
		{
			toEnable[i].SetActive(true);
		}
	}
}
