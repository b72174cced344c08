/*
 * Moves the object in a sine-wave drift on each axis, with amplitudes x, y and z and a random
 * phase per axis set at start.
 */
using UnityEngine;

public class RandomPosition : MonoBehaviour
{
	float phaseX;
	float phaseY;
	float phaseZ;

	public int fps = 30;

	public float x = 1;
	public float y = 2;
	public float z = 3;

	// Use this for initialization
	void Start ()
	{
		phaseX = Random.Range(0, x);
		phaseY = Random.Range(0, y);
		phaseZ = Random.Range(0, z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each axis moves at sin(time + phase) times its amplitude. Multiplying by deltaTime keeps
		// the distance travelled the same at any frame rate.
		Vector3 offset = new Vector3(Time.deltaTime * Mathf.Sin(Time.time + phaseX) * x, Time.deltaTime * Mathf.Sin(Time.time + phaseY) * y, Time.deltaTime * Mathf.Sin(Time.time + phaseZ) * z);
		transform.position += offset;
	}
}
