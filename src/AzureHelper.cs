using UnityEngine;

/// <summary>
/// Also runs in edit mode, so alpha changes show immediately.
/// </summary>
[ExecuteInEditMode]
public class AzureHelper : MonoBehaviour {
	
	public TextMesh text;
	
	public float alpha = 1.0f;

	// Update is called once per frame
	void Update () {
		text.color = new Color(1.0f, 1.0f, 1.0f, alpha);
	}
}
