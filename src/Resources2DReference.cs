using UnityEngine;

/// <summary>
/// Only holds SpriteReference and has no behaviour of its own.
/// </summary>
public class Resources2DReference : MonoBehaviour {
	public Sprite SpriteReference;
	
	// Use this for initialization
	void Start () {
	
	}
}
