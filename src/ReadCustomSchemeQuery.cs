using UnityEngine;

/// <summary>
/// This component defines no behaviour; Start is empty.
/// </summary>
public class ReadCustomSchemeQuery : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
}
