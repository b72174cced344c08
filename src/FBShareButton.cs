using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class FBShareButton : MonoBehaviour
{
	private static Dictionary<ICON, string> imageLink = new Dictionary<ICON, string>()
	{
		{ICON.DUNGEON, "http://www.studio.example/img/zenvonix/Dungeon.png"},
		{ICON.SKIRMISH, "http://www.studio.example/img/zenvonix/Skirmish.png"},
		{ICON.RANK, "http://www.studio.example/img/zenvonix/Level.png"},
	};
	
	public enum ICON
	{
		DUNGEON,
		SKIRMISH,
		RANK
	}

	public string title = "YEAH!!";
	public string description = "I win";
	public string caption = "Zenvonix Defense Warlords";
	/// <summary>
	/// Each ICON value has a matching link in imageLink.
	/// </summary>
	public ICON image = ICON.DUNGEON;

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnClick()
	{
	}
}
