using UnityEngine;

/// <summary>
/// One entry of the skirmish map list: the stage it starts, its name, and a lock shown until the
/// stage is unlocked.
/// </summary>
public class SelectMapItem : MonoBehaviour
{
	public ZenvonixConstants.STAGES stage;
	public UILabel nameLabel;
	public GameObject lockIcon;

	void OnEnable ()
	{
		UpdateItem();
	}

	/// <summary>
	/// A locked entry keeps its name but shows the lock.
	/// </summary>
	void UpdateItem ()
	{
		nameLabel.text = ZenvonixConstants.MAP_NAMES[stage];
		lockIcon.SetActive(!Data.IsStageUnlocked(stage));
	}
}
