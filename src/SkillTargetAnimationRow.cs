/*
 * Highlights up to two rows of positions with arrows that light up one after another. Play shows
 * arrows only for rows that hold a living character. It then loops: in each such row, top before
 * bottom, the arrows brighten in sequence, hold, and dim together. IsRowAvailable is rechecked
 * every round, and it also moves the row's first arrow to that character's height.
 */
using UnityEngine;

public class SkillTargetAnimationRow : SkillTargetAnimation
{
	public GameObject root;

	public tk2dSprite[] upperArrows;
	public tk2dSprite[] lowerArrows;

	public BattlePosition[] upperPos;
	public BattlePosition[] bottomPos;

	/// <summary>
	/// Arrow alpha runs between 0.2 (dim) and 0.8 (bright).
	/// </summary>
	Color minCol = new Color(1,1,1,.2f);
	Color maxCol = new Color(1,1,1,.8f);

	bool isShowing;

	public override void Show()
	{
		if (!isShowing) StartCoroutine(Play());
	}

	public override void Hide()
	{
		isShowing = false;
		this.StopAllCoroutines();
		root.SetActive(false);
	}

	System.Collections.IEnumerator Glow(tk2dSprite arrow, Color startingColor, Color targetColor)
	{
		float t = 0;
		float duration = .3f;
		while (t < duration)
		{
			t += Time.deltaTime;
			if (t > duration) t = duration;
			arrow.color = Color.Lerp(startingColor, targetColor, t/duration);
			yield return null;
		}
	}

	System.Collections.IEnumerator Play()
	{
		isShowing = true;
		root.SetActive(true);

		bool topAvailable = IsRowAvailable(true);
		bool bottomAvailable = IsRowAvailable(false);

		// lowerArrows must be at least as long as upperArrows.
		for (int i = 0; i < upperArrows.Length; ++i)
		{
			upperArrows[i].color = minCol;
			lowerArrows[i].color = minCol;
			upperArrows[i].gameObject.SetActive(topAvailable);
			lowerArrows[i].gameObject.SetActive(bottomAvailable);
		}

		while (isShowing)
		{
			// Each round ends on a frame, so a round with neither row available does not hang.
			if (IsRowAvailable(true)) // top
			{
				for (int i = 0; i < upperArrows.Length; ++i)
				{
					yield return StartCoroutine(Glow(upperArrows[i], minCol, maxCol));
				}
				yield return new WaitForSeconds(.3f);
				for (int i = 0; i < upperArrows.Length; ++i)
				{
					// The dim-down glows start together and only the last one is awaited; since
					// each lasts 0.3 s, they all end on about the same frame.
					if (i == upperArrows.Length-1)
					{
						yield return StartCoroutine(Glow(upperArrows[i], maxCol, minCol));
					}
					else
					{
						StartCoroutine(Glow(upperArrows[i], maxCol, minCol));
					}
				}
			}
				
			if (IsRowAvailable(false)) // bottom
			{
				for (int i = 0; i < lowerArrows.Length; ++i)
				{
					yield return StartCoroutine(Glow(lowerArrows[i], minCol, maxCol));
				}
				yield return new WaitForSeconds(.3f);
				for (int i = 0; i < lowerArrows.Length; ++i)
				{
					if (i == lowerArrows.Length-1)
					{
						yield return StartCoroutine(Glow(lowerArrows[i], maxCol, minCol));
					}
					else
					{
						StartCoroutine(Glow(lowerArrows[i], maxCol, minCol));
					}
				}
			}
			yield return null;
		}
		root.SetActive(false);
	}

	private bool IsRowAvailable(bool top)
	{
		BattlePosition[] positions = top ? upperPos : bottomPos;
		Transform arrow = (top) ? upperArrows[0].transform : lowerArrows[0].transform;
		
		bool available = false;
		
		for (int i = 0; i < positions.Length; ++i)
		{
			if (positions[i].Character.IsExist && !positions[i].Character.IsDead)
			{
				available = true;
				Vector3 pos = arrow.localPosition;
				// Places the arrow 105 units below the first living character's local y; for
				// example, a character at 40 puts it at -65.
				pos.y = positions[i].Character.transform.localPosition.y - 105; // manual constant for now
				arrow.localPosition = pos;
				break;
			}
		}

		// With no living character in the row, the arrow is parked at y = -1000.
		if (!available)
		{
			Vector3 pos = arrow.localPosition;
			pos.y = -1000;
			arrow.localPosition = pos;
		}
		
		return available;
	}
}
