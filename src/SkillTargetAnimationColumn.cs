/*
 * Marks living characters on the given positions with circles whose alpha pulses between 0.3 and
 * 0.7. Start places the circles, Show repositions them and starts the pulse once, and Hide stops
 * the pulse and hides the root.
 */
using UnityEngine;

public class SkillTargetAnimationColumn : SkillTargetAnimation
{
	public GameObject root;
	public Transform offsetY;

	public tk2dSprite[] circles;
	bool isShowing;
	public Transform centerPos;

	/// <summary>
	/// One position per circle, indexed alongside circles.
	/// </summary>
	public BattlePosition[] affectedPos;
	
	protected override void Start()
	{
		root.transform.position = centerPos.position;
		
		for (int i = 0; i < circles.Length; ++i)
		{
			if (affectedPos[i].Character == null)
			{
				circles[i].GetComponent<Renderer>().enabled = false;
			}
			//small fix for character ally always returning true
			else if (affectedPos[i].Character.IsDead || !affectedPos[i].Character.IsExist)
			{
				circles[i].GetComponent<Renderer>().enabled = false;
			}
			else
			{
				circles[i].GetComponent<Renderer>().enabled = true;
				Vector3 pos = affectedPos[i].transform.position;
				// A circle's height is the position's y plus the offset transform's world y; for
				// example, 2 + (-0.5) = 1.5.
				pos.y += offsetY.position.y;
				pos.z = 110;
				circles[i].transform.position = pos;
			}
		}
	}
	
	public override void Show()
	{
		this.Start();
		if (!isShowing)
		{
			StartCoroutine(StartShowing());
		}
	}
	
	private System.Collections.IEnumerator StartShowing()
	{
		isShowing = true;
		root.SetActive(true);
		
		Color currColor = new Color(1, 1, 1, .3f);
		for (int i = 0; i < circles.Length; ++i)
		{
			circles[i].color = currColor;
		}
		
		while (isShowing)
		{
			float t = 0;
			float dur = .5f;
			while (t < dur)
			{
				t += Time.deltaTime;
				if (t > dur) t = dur;
				// One cycle is a half-second fade up, a half-second hold, a half-second fade down
				// and another hold: about 2 s plus frame overshoot.
				currColor.a = .3f + .4f * t / dur;
				for (int i = 0; i < circles.Length; ++i)
				{
					circles[i].color = currColor;
				}
				yield return null;
			}
			
			yield return new WaitForSeconds(.5f);
			
			t = 0;
			dur = .5f;
			while (t < dur)
			{
				t += Time.deltaTime;
				if (t > dur) t = dur;
				currColor.a = .3f + .4f * (1f - t / dur);
				for (int i = 0; i < circles.Length; ++i)
				{
					circles[i].color = currColor;
				}
				yield return null;
			}
			
			yield return new WaitForSeconds(.5f);
		}
		isShowing = false;
	}  
	
	public override void Hide()
	{
		// Clearing the flag before stopping lets the next Show start a fresh pulse.
		isShowing = false;
		this.StopAllCoroutines();
		root.SetActive(false);
	}
}
