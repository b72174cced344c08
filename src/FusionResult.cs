using UnityEngine;

/// <summary>
/// The outcome of PlayerController.Fuse. On success NewItemID is the item gained; on failure it is
/// FusedID again (nothing was gained, and a safe fusion kept its copies).
/// </summary>
public class FusionResult
{
	private int fusedID;
	private int newItemID;
	private bool isSafe;

	public FusionResult(int fusedID, int newItemID, bool isSafe)
	{
		this.fusedID = fusedID;
		this.newItemID = newItemID;
		this.isSafe = isSafe;
	}

	/// <summary>
	/// The item two copies of which were put in.
	/// </summary>
	public int FusedID
	{
		get { return fusedID; }
	}

	public int NewItemID
	{
		get { return newItemID; }
	}

	/// <summary>
	/// True for a safe fusion (paid in sapphire), which keeps the copies when it fails.
	/// </summary>
	public bool IsSafe
	{
		get { return isSafe; }
	}
}
