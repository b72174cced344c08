using UnityEngine;

/// <summary>
/// The root of a stage map prefab (Resources "Stages/Stage{n}"), instantiated by WorldController.Awake.
/// It holds the four map quarters, the map bounds and the rulers' fort groups, and hands itself to
/// WorldController.SetupWorld.
/// </summary>
[AddComponentMenu("World/StageData")]
public class StageData : MonoBehaviour
{
	/// <summary>
	/// The four map quarters, parts 1 to 4; each gets the sprite of its map image.
	/// </summary>
	public GameObject[] MapParts = new GameObject[4];
	/// <summary>
	/// Corners of the map; the camera is kept within them.
	/// </summary>
	public Transform topLeft;
	public Transform bottomRight;
	/// <summary>
	/// One entry per ruler; entry 0 is only the player's when the groups are taken in order
	/// (tutorial and stage 13), otherwise each ruler draws a random group.
	/// </summary>
	public RulerData[] rulers;

	public int RulerCount
	{
		get { return rulers == null ? 0 : rulers.Length; }
	}

	/// <summary>
	/// The world is set up in Start, not Awake: the forts of this prefab create their riot icon and
	/// weather particle in their own Start, which a resumed campaign (WorldController.LoadWorld)
	/// needs before it parses the forts. WorldController.Start waits for IsLoaded meanwhile.
	/// </summary>
	void Start()
	{
		WorldController.Instance.SetupWorld(this);
	}
}
