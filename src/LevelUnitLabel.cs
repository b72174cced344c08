/*
 * Attaches a label to a fortress and shows its level, its count of filled unit slots and a frame
 * colour keyed by owner numbers 0 to 4.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUnitLabel : MonoBehaviour 
{
	public UILabel level;
	public UILabel unit;
	public UISprite frame;
	public UIPanel panel;

	static readonly Dictionary<int,Color> colors = 
		new Dictionary<int, Color>{ 
										{0, new Color(.34f,.34f,.34f,1f)}, 
										{1, new Color(.175f,.32f,.765f,1f)}, 
										{2, new Color(.88f,0,0,1)}, 
										{3, new Color(0,.75f,0,1)}, 
										{4, new Color(.75f,.75f,.1f,1)} 
									}; 
	
	void Start () 
	{
	
	}
	
	public void Show(Fortress fort)
	{
		transform.parent = fort.transform;
		transform.localPosition = new Vector3(0,-40,-5);

		panel.gameObject.SetActive(true);
		level.text = "LEVEL " + fort.Level;
		int units = 0;
		// Null slots are empty; for example, five slots with two nulls shows 3.
		for(int i = 0; i < fort.Units.Count; i++)
		{
			if(fort.Units[i] != null)
				units++;
		}

		unit.text = units.ToString();
		// An owner outside 0 to 4 makes the dictionary lookup throw KeyNotFoundException.
		frame.color = colors[fort.Owner];
	}

	public void Hide()
	{
		panel.gameObject.SetActive(false);
	}
}
