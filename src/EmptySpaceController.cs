/*
 * Fades the empty-space sprites in when the input state enters ORGANIZE, pulses their alpha
 * between 0.5 and 1 while that state lasts, and fades them out once it changes. StateHandler and
 * the ShowAll coroutine share the isHidden and isGlowing flags. Hide only clears the flags, and
 * the running ShowAll notices and plays the fade-out.
 */
using UnityEngine;
using System.Collections;

public class EmptySpaceController : MonoBehaviour {
	
	public tk2dSprite[] emptySpaces;
	
	bool isGlowing;
	/// <summary>
	/// Starts true so the first ORGANIZE shows the sprites.
	/// </summary>
	bool isHidden = true;
	
	void Start() {
		// InGameInputController.Instance must already exist when Start runs.
		InGameInputController.Instance.StateChanged += StateHandler;
	}

	void OnDestroy () {
		InGameInputController.Instance.StateChanged -= StateHandler;
	}
	
	void StateHandler (InGameInputController.STATE state) {
		if( state == InGameInputController.STATE.ORGANIZE )
		{
			if(isHidden)
				Show();
		} else
		{
			if(! isHidden )
				Hide();
		}
	}
	
	void Hide()
	{
		isGlowing = false;
		isHidden = true;
	}
	
	void Show()
	{
		StartCoroutine(ShowAll());
	}
	
	void SetColor(Color col) {
		for(int i = 0; i < emptySpaces.Length; i++) {
			emptySpaces[i].color = col;
		}
	}
	
	IEnumerator ShowAll() {
		isHidden = false;
		for(int i = 0; i < emptySpaces.Length; i++) {
			emptySpaces[i].gameObject.SetActive(true);
		}
		
		Color color = new Color(1,1,1,0);
		
		float t = 0;
		float dur = 0.5f;
		
		while( t < dur)
		{
			t += Time.deltaTime;
			if( t > dur )
				t = dur;
			
			color.a = t / dur;
			
			SetColor(color);
			yield return null;
		}
		
		// A Hide during the fade-in goes straight on to the fade-out.
		isGlowing = !isHidden;
		
		dur = 1;
		while (isGlowing)
		{
			// Each cycle lowers alpha from 1 to 0.5 over one second, then raises it back;
			// half-way, alpha is 0.75. Both inner loops exit on the frame isGlowing clears.
			t = dur;
			while(t > 0 && isGlowing)
			{
				t -= Time.deltaTime;
				if(t < 0)
					t = 0;
				color.a = 0.5f * (1 + t/dur);
				SetColor(color);
				yield return null;
			}
			t = 0;
			while(t < dur && isGlowing)
			{
				t += Time.deltaTime;
				if( t > dur )
					t = dur;
				
				color.a = 0.5f * (1 + t/dur);
				SetColor(color);
				yield return null;
			}
		}
		
		// Fade-out goes to 0 over 0.5s; the sprites stay active at alpha 0.
		t = 0;
		dur = 0.5f;
		while( t < dur)
		{
			t += Time.deltaTime;
			if( t > dur )
				t = dur;
				
			color.a = 1 - t/dur;
			
			SetColor(color);
			yield return null;
		}
		isHidden = true;
	}
	
	IEnumerator HideAll() {
		for(int i = 0; i < emptySpaces.Length; i++) {
			emptySpaces[i].gameObject.SetActive(true);
		}
		
		Color color = Color.white;
		
		float t = 0;
		while(t <= 0.5f)
		{
			color.a = 1 - t / 0.5f;
			for(int i =0; i < emptySpaces.Length; i++) {
				emptySpaces[i].color = color;
			}
			t += Time.deltaTime;
			yield return null;
		}
		for(int i = 0; i < emptySpaces.Length; i++) {
			emptySpaces[i].gameObject.SetActive(false);
		}
		isHidden = true;
	}
}
