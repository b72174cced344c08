using UnityEngine;

/// <summary>
/// What a finished campaign pays out in the main menu: emerald (Jewel), rank EXP (GP) and the
/// equipment boxes to open. Boxes is never null.
/// </summary>
public class CampaignReward
{
	public int Jewel;
	public int GP;
	public int[] Boxes = new int[0];

	public CampaignReward(int jewel, int gp)
	{
		Jewel = jewel;
		GP = gp;
	}
}
