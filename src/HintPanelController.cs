/*
 * Shows a hint label for a short time. Show picks the label mapped to the hint, and one coroutine
 * fades the panel in over 0.15 s, holds it while tLeft counts down from one second, then fades it
 * out.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class HintPanelController : MonoBehaviour 
{
	public enum HINT {MARCH_NO_EP, MARCH_NO_UNIT}
	Dictionary<HINT,int> hintIndex = new Dictionary<HINT, int>
	{
		{HINT.MARCH_NO_EP, 0},
		{HINT.MARCH_NO_UNIT, 1}

	};

	public UIPanel panel;
	public UILabel[] labels;
	
	bool isInterpolating = false;
	float tLeft = 1;

	void Start () 
	{
	
	}
	
	void ChangeLabel(int index)
	{
		for(int i = 0; i < labels.Length; i++)
			labels[i].gameObject.SetActive(i == index);
	}

	public void Show(HINT hint)
	{
		// Calling Show while a hint is already up restarts the hold at a full second, but the
		// label is not changed.
		tLeft = 1;
		if(!isInterpolating)
		{
			ChangeLabel(hintIndex[hint]);
			StartCoroutine(Interpolate());
		}
	}

	IEnumerator Interpolate()
	{		
		isInterpolating = true;
		panel.gameObject.SetActive(true);

		float t = 0, dur = 0.15f;

		while(t < dur && isInterpolating)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = t/dur;
			yield return null;
		}

		while(tLeft > 0)
		{
			tLeft -= Time.deltaTime;
			if(tLeft < 0) tLeft = 0;
			yield return null;
		}

		t = 0;
		while(t < dur && isInterpolating)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1-t/dur;
			yield return null;
		}
		
		panel.gameObject.SetActive(false);
		isInterpolating = false;
	}
}
