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

	/// <summary>
	/// Unlocked once Data holds the unlock, or once the wins MAP_UNLOCK_REQUIREMENT asks for are in:
	/// the tutorial's map asks for none, so it is open during the first tutorial too.
	/// </summary>
	public bool IsUnlocked
	{
		get
		{
			ZenvonixConstants.MapRequirement requirement;
			return Data.IsStageUnlocked(stage)
				|| ZenvonixConstants.MAP_UNLOCK_REQUIREMENT.TryGetValue(stage, out requirement) && Data.GetVictoryCount(requirement.stage) >= requirement.victoryCount;
		}
	}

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
		lockIcon.SetActive(!IsUnlocked);
	}
}
