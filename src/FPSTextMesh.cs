using UnityEngine;

[AddComponentMenu("MyScript/FPSTextMesh")]
public class FPSTextMesh : MonoBehaviour {
    public TextMesh label;
	
	float elapsed = 0.0f;
	int frame = 0;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		
		frame++;
		
		// Shows the frames counted once at least one second has passed, then starts counting
		// again.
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
