using UnityEngine;

public class RandomPosition : MonoBehaviour
{
	float rangeX;
	float rangeY;
	float rangeZ;

	public int fps = 30;

	public float x = 1;
	public float y = 2;
	public float z = 3;

	// Use this for initialization
	void Start ()
	{
		// Random phase per axis keeps objects drifting out of step; x, y and z still set each
		// axis's amplitude.
		rangeX = Random.Range(0, x);
		rangeY = Random.Range(0, y);
		rangeZ = Random.Range(0, z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 t = new Vector3(Time.deltaTime * Mathf.Sin(Time.time + rangeX) * x, Time.deltaTime * Mathf.Sin(Time.time + rangeY) * y, Time.deltaTime * Mathf.Sin(Time.time + rangeZ) * z);
		transform.position += t;
	}
}
