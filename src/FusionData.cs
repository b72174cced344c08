/*
 * Value type holding an ID, a cost and an integer requirements array.
 */
using UnityEngine;

public struct FusionData {
	public int ID;
	public int cost;
	public int[] requirements;
	
	public FusionData(int ID, int cost, int[] requirements) {
		this.ID = ID;
		this.cost = cost;
		this.requirements = requirements;
	}
}
