/*
 * Each time this is enabled, it writes the player's current rank name into the share button's
 * description.
 */
using UnityEngine;

public class FBShareRank : MonoBehaviour
{	
	public FBShareButton button;
	private PlayerController player;

	void Awake()
	{
		// Found once in Awake. OnEnable then relies on a PlayerController having been found.
		player = FindObjectOfType<PlayerController>();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnEnable()
	{
		button.description = "I got \"" + player.GetRankName() + "\" title in Zenvonix Defense Warlords, what's yours?";
	}
}
