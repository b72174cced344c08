/*
 * Stores an equipment id with an amount and looks up its rarity once, at construction, from
 * ZenvonixData.EquipmentDictionary. ToString writes 'id,amount' and Parse reads that same form.
 * The parameterless constructor looks up id 0, so the table must contain that key.
 */
using System;
using UnityEngine;

public class Equipment
{
	int id;
	int amount;
	int rarity;

	public Equipment()
	{
		this.id = 0;
		this.amount = 0;
		this.rarity = ZenvonixData.EquipmentDictionary[this.id].Rarity;
	}

	public Equipment(int id, int amount)
	{
		this.id = id;
		this.amount = amount;
		this.rarity = ZenvonixData.EquipmentDictionary[id].Rarity;

	}

	public override string ToString()
	{
		return String.Format("{0},{1}", this.ID, this.Amount);
	}

	public static Equipment Parse(string eqString)
	{
		string[] result = eqString.Split(new char[] { ',' });
		return new Equipment(int.Parse(result[0]), int.Parse(result[1]));
	}
	public int ID
	{
		get { return this.id; }
	}
	public int Amount
	{
		get { return this.amount; }
		set { this.amount = value; }
	}

	public int Rarity
	{
		get { return this.rarity; }
	}
}
