/*
 * Plays the special fusion sequence. Play runs StartPlaying once at a time: it fades the panel in,
 * loads sprites from the FusionData, then moves the ingredient items together while whitening them
 * through a shader float. Next it shows the cupid, swaps in the scaled result with fireworks and a
 * blinking "FUSION SUCCESS", then fades the whiteness back. Show and Hide fade the panel over 0.2
 * s guarded by isAnimating, and both StartHiding and the end of a sequence restore the default
 * shader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialFusionAnimationController : MonoBehaviour {

	public AzureTweener[] positionTweeners;
	public AzureTweener scaleTweener;

	public UISprite[] items;
	public UISprite itemResult;
	public AnimationCurve resultAlphaCurve;

	public UILabel fusionResult;
	public ParticleSystem effect;
	public ParticleSystem fireworks;
	public UIWidget lightDecor;

	public UISprite cupid;
	public AzureTweener cupidTweener;

	public AzureTweener resultTweener;
	public AzurePositionTweener resultPositionTweener;

	public Shader defaultShader;
	public Shader whiteShader;
	public UIPanel panel;

	/// <summary>
	/// Cached in Start. SetWhiteness depends on it, so Play must not run before Start.
	/// </summary>
	private int whitenessID;
	/// <summary>
	/// isPlaying guards the whole sequence; isAnimating guards only the panel fades, and
	/// StartPlaying waits on it.
	/// </summary>
	private bool isPlaying;
	private bool isAnimating;
	
	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	void Start () {
		whitenessID = Shader.PropertyToID("_Whiteness");
	}

	public void Show () {
		if (!isAnimating)
		{
			StartCoroutine(StartShowing());
		}
    }

    public void Hide () {
        if (!isAnimating)
		{
			StartCoroutine(StartHiding());
		}
	}

    IEnumerator StartShowing () {
		isAnimating = true;
		panel.alpha = 0;
		panel.gameObject.SetActive (true);

		float dur = 0.2f;
		float t = 0;

		while(t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		isAnimating = false;
	}

	IEnumerator StartHiding () {
		isAnimating = true;
		float dur = 0.2f;
		float t = 0;

		while(t < dur)
		{
			t += Time.deltaTime;
			if (t > dur)
			{
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}


		// The default shader is restored before deactivation so the next show starts without
		// whitening.
		SetShader(defaultShader);
		panel.gameObject.SetActive (false);
		// isAnimating is cleared one frame after the panel is switched off.
		yield return null;
		isAnimating = false;
	}

    public void Play (FusionData data) {
        if (!isPlaying)
        {
            StartCoroutine(StartPlaying(data));
        }
    }

	IEnumerator StartPlaying (FusionData data) {
		isPlaying = true;
        
		// If a fade is already running, Show does nothing and the wait loop below waits on that
		// fade instead.
		Show();
		UpdateSprite(data);
		for (int i = 0; i < positionTweeners.Length; i++)
		{
			positionTweeners[i].gameObject.SetActive(true);
			// The tweeners are returned to their start state before the panel becomes visible.
			positionTweeners[i].Reset();
		}
		scaleTweener.gameObject.SetActive(false);
		cupidTweener.gameObject.SetActive(false);
		fusionResult.gameObject.SetActive(false);
		lightDecor.gameObject.SetActive(false);
		SetShader(defaultShader);

		while (isAnimating) //wait for showing animation
		{
			yield return null;
		}
		// One second pause after the fade-in before the items start moving.
		yield return new WaitForSeconds(1);
		for (int i = 0; i < positionTweeners.Length; i++)
		{
			positionTweeners[i].Tween();
		}

		AzureSoundManager2D.PlaySFX ("SFX_Fusion");
		// The white shader is applied at whiteness 0, so switching shaders causes no visible jump.
		SetShader(whiteShader);

        SetWhiteness(0);
		float t = 0;
		// The whiteness ramps 0→1 over the first position tweener's duration: with duration 0.8, t
		// = 0.4 gives 0.5. Refresh makes the panel redraw with the changed material values.
		float duration = positionTweeners[0].Duration;
		while (t < duration)
		{
			t += Time.deltaTime;
			if (t > duration)
			{
				t = duration;
			}
			SetWhiteness(t / duration);
			panel.Refresh();
			yield return null;
		}

		// Only the first position tweener is polled, every 0.1 s.
		while (positionTweeners[0].IsTweening)
		{
			yield return new WaitForSeconds(0.1f);
		}

		effect.Play();
		AzureSoundManager2D.PlaySFX ("SFX_Chest");
		yield return new WaitForSeconds(0.5f);

		cupidTweener.gameObject.SetActive(true);
		cupidTweener.Reset();
		cupidTweener.Tween();

		yield return new WaitForSeconds(0.35f);
        // The ingredient items disappear 0.35 s after the cupid starts, and the scaled result
        // takes their place.
        for (int i = 0; i < positionTweeners.Length; i++)
        {
            positionTweeners[i].gameObject.SetActive(false);
        }

        scaleTweener.gameObject.SetActive(true);
        scaleTweener.Reset();
        scaleTweener.Tween();

        AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
        lightDecor.gameObject.SetActive(true);
        fireworks.Play();
        fusionResult.gameObject.SetActive(true);
        fusionResult.text = "FUSION SUCCESS";

        // Runs alongside the rest of the sequence and is not awaited.
        StartCoroutine(BlinkText());

        t = 0;
        duration = scaleTweener.Duration;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
            {
                t = duration;
            }
            // The whiteness falls back 1→0 over the scale tween's duration.
            SetWhiteness(1-(t / duration));
            panel.Refresh();
            yield return null;
        }
        while (scaleTweener.IsTweening)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // The sequence ends, and Play is accepted again, only once the fireworks have stopped.
        while (fireworks.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        SetShader(defaultShader);

		isPlaying = false;
	}

	void SetShader (Shader shader) {
		for (int i = 0; i < items.Length; i++)
		{
			items[i].material.shader = shader;
		}
		itemResult.material.shader = shader;
	}

	void SetWhiteness (float white) {
		for (int i = 0; i < items.Length; i++)
		{
			items[i].material.SetFloat(whitenessID, white);
		}
		itemResult.material.SetFloat(whitenessID, white);
		cupid.material.SetFloat(whitenessID, white);
	}

	void UpdateSpriteImage (UISprite sprite, int id) {
        EquipmentData eData = ZenvonixData.EquipmentDictionary[id];
		if (sprite.atlas.name != eData.AtlasName)
		{
			sprite.atlas = Resources.Load<UIAtlas> (string.Format("Atlas/{0}", eData.AtlasName));
		}
        sprite.spriteName = eData.Name + ".psd";
        // Called for every sprite updated, so once per requirement and once more for the result.
        Resources.UnloadUnusedAssets();
	}

	void UpdateSprite (FusionData data) {
		for (int i = 0; i < data.requirements.Length; i++)
		{
            // items needs at least as many entries as the recipe has requirements.
            UpdateSpriteImage (items[i], data.requirements[i]);
		}
        UpdateSpriteImage(itemResult, data.ID);
	}

    IEnumerator BlinkText () {
        resultTweener.Reset();
        resultTweener.Tween();

        resultPositionTweener.Reset();
        resultPositionTweener.Tween();

        fusionResult.alpha = 1;
        float t = 0;

        // The alpha curve finishes 0.55 s before the position tween: a Duration of 2 gives 1.45 s,
        // sampled on a normalized 0..1 scale.
        float duration = resultPositionTweener.Duration-0.55f;

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
            {
                t = duration;
            }

            fusionResult.alpha = resultAlphaCurve.Evaluate(t / duration);
            yield return null;
        }
        while (resultTweener.IsTweening)
        {
            yield return null;
        }
    }
}
