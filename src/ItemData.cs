/*
 * Value type describing an item: ID, name, description, price, EffectData array and effect name.
 */
using UnityEngine;

public struct ItemData {
	public int ID;
	
	public string Name;
	public string Description;
	public int Price;
	public EffectData[] Effect;
	public string EffectName;
	
	public ItemData(int ID, string Name, string Description, int Price, EffectData[] Effect, string EffectName) {
		this.ID = ID;
		
		this.Name = Name;
		this.Description = Description;
		this.Price = Price;
		// The array is stored by reference, so copies of this struct share it.
		this.Effect = Effect;
		this.EffectName = EffectName;
	}
}
