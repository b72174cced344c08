/*
 * Plays one marching-unit animation between two fortresses. MarchUnit returns the coroutine, so
 * callers can yield until it ends. The sprite and its ruler-tinted flag fade in over 0.3 seconds;
 * then the tweener runs, their alpha follows fadeCurve over its progress, and the sprite is hidden
 * at the end.
 */
using UnityEngine;
using System.Collections;

public class UnitMarchController : MonoBehaviour
{
	public Transform start;
	public Transform end;
	public AzureTweener tweener;
	
	public tk2dSpriteAnimator flag;
	public SpriteRenderer sprite;
	
	public AnimationCurve fadeCurve;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public Coroutine MarchUnit(int rulerID, Fortress from, Fortress to)
	{
		return StartCoroutine(March(rulerID, from, to));
	}
	
	private IEnumerator March(int rulerID, Fortress from, Fortress to)
	{
		Vector3 startPos = from.transform.position;
		// Both end points get the same fixed depth of -100, so only x and y differ.
		startPos.z = -100f;
		
		Vector3 endPos = to.transform.position;
		endPos.z = -100f;
		
		start.position = startPos;
		end.position = endPos;
		
		tweener.Reset();
		
		// HACK: Fade in the unit
		var alpha = 0f;
		// rulerID must be a valid index into FLAG_TINT_COLOR.
		var flagColor = ZenvonixConstants.FLAG_TINT_COLOR[rulerID];
		var spriteColor = sprite.color;
		
		spriteColor.a = alpha;
		flagColor.a = alpha;
		
		flag.Sprite.color = flagColor;
		sprite.color = spriteColor;
		
		sprite.gameObject.SetActive(true);
		
		// Play sound
		AzureSoundManager2D.PlaySFX("UnitMarch");
		
		var scale = sprite.transform.localScale;
	
		// Determine FromLeft or FromRight
		var normal = (end.position - start.position).normalized;
		// Mirrors the sprite when the target lies to the left, so scale.x 2 becomes -2. Abs keeps
		// a flip left over from an earlier march from inverting this one.
		var reversed = normal.x < 0f;
		scale.x = Mathf.Abs(scale.x) * (reversed ? -1 : 1);
		sprite.transform.localScale = scale;
		
		var t = 0f;
		var dur = 0.3f;
		while (t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			var a = t / dur;
			spriteColor.a = a;
			flagColor.a = a;
			flag.Sprite.color = flagColor;
			sprite.color = spriteColor;
			yield return null;
		}
		
		tweener.Tween();
		while(tweener.IsTweening)
		{
			// CurrentT divided by Duration gives progress from 0 to 1 for the curve.
			var fadeAlpha = fadeCurve.Evaluate(tweener.CurrentT / tweener.Duration);
			flagColor.a = fadeAlpha;
			flag.Sprite.color = flagColor;
			spriteColor.a = fadeAlpha;
			sprite.color = spriteColor;
			yield return null;
		}
		
		sprite.gameObject.SetActive(false);
	}
}
