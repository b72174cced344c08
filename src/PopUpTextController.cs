/*
 * Pops damage-style text at a world position using a fixed pool of text animations picked by
 * index. It counts running animations so that IsPlaying reports whether any is still showing.
 */
using UnityEngine;
using System.Collections;

public class PopUpTextController : MonoBehaviour {

	public DamageTextAnimation[] textAnimations;

	private int playingCount;
	public bool IsPlaying { get { return playingCount > 0; } }

	private Vector3 textOffset = new Vector3(0, -15, -50);

	void Start()
	{
		// The vertical offset scales with the aspect ratio relative to 1.775; on a 4:3 screen y
		// becomes -15 × 1.333 / 1.775, about -11.3.
		textOffset.y *= (float)Screen.width / (float)Screen.height / 1.775f;
	}

	public void ShowText(int index, string label, InGameCharacter target, bool[] shouldShow)
	{
		if (shouldShow[index])
			ShowText(index, label, target.transform.position);
	}

	public void ShowText(int index, string label, InGameCharacter target, bool onPosition)
	{
		Vector3 pos = target.transform.position;

		if (onPosition)
			pos.x = target.Position.transform.position.x;

		ShowText(index, label, pos);
	}

	public Coroutine ShowText(int index, string label, Vector3 pos)
	{
		textAnimations[index].transform.position = pos + textOffset;
		return StartCoroutine(Show(textAnimations[index], label));
	}

	private IEnumerator Show(DamageTextAnimation textAnim, string text)
	{
		playingCount++;
		textAnim.Show(text);
		
		while (textAnim.IsPlaying)
		{
			yield return 0.1f;
		}
		
		playingCount--;
	}
}
