/*
 * Plays a one-shot pickup effect. Show activates the object and starts a coroutine that places it
 * at a position and fades the given sprite in over 0.2 s. It then plays a sound, starts the
 * tweener, waits half the tweener's duration, fades out over 0.5 s and deactivates itself.
 * IsAnimating is true from the start of that sequence until its end, and the returned Coroutine
 * lets a caller yield on it.
 */
using System.Collections;

using UnityEngine;

public class LootAnimation : MonoBehaviour
{
    private bool isAnimating;
    public bool IsAnimating
    {
        get { return isAnimating; }
    }

	public AzureTweener tweener;
	public SpriteRenderer sprite;
	
    private void Start()
    {
    }

    public Coroutine Show(Sprite spr, Vector3 pos)
    {
        gameObject.SetActive(true);
        return StartCoroutine(Animate(spr, pos));
    }

	Color startCol = new Color(1,1,1,0);
	Color endCol = new Color(1,1,1,1);
	IEnumerator TweenColor(Color start, Color end, float dur)
	{
		sprite.color = start;
		
		float t = 0;
		while( t < dur)
		{
			t += Time.deltaTime;
			// t is clamped so the last step lands exactly on the end colour. With dur 0.5 and
			// frames of 0.3 s, t goes 0.3 and then 0.5, so alpha goes 0.6 and then 1.
			if( t > dur)
				t = dur;
				
			sprite.color = Color.Lerp( start, end, t / dur);
			
			yield return null;
		}
    }

    private IEnumerator Animate(Sprite spr, Vector3 pos)
    {
        isAnimating = true;
        transform.position = pos;
        tweener.Reset();

        sprite.sprite = spr;
        sprite.gameObject.SetActive(true);

        yield return StartCoroutine(TweenColor(startCol, endCol, 0.2f));

        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        tweener.Tween();

        yield return new WaitForSeconds(tweener.duration * 0.5f);

        yield return StartCoroutine(TweenColor(endCol, startCol, 0.5f));

        isAnimating = false;
        gameObject.SetActive(false);
    }
}
