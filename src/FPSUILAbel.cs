using UnityEngine;

public class FPSUILAbel : MonoBehaviour {
    public UILabel label;
	
	float elapsed = 0.0f;
	int frame = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		
		frame++;
		
		// Updates the label with the frame count once a second or more has passed, then starts
		// counting again.
		if(elapsed >= 1.0f){			
			string newText = frame.ToString();
			
			if(label.text != newText){
				label.text = newText;
			}
			
			frame = 0;
			elapsed = 0.0f;
		}
	}
}
