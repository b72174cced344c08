/*
 * Logs this renderer's main texture name and its runtime memory size at startup.
 */
using UnityEngine;
using UnityEngine.Profiling;

public class CheckRAM : MonoBehaviour {
	void Start() {
		Texture tex = GetComponent<Renderer>().sharedMaterial.mainTexture;
		Debug.Log(tex.name + " : " + Profiler.GetRuntimeMemorySize(tex));
	}
}
