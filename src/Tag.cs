/// <summary>
/// Separators of the saved strings. Writers join with these same literals (BattleResult.ToString,
/// Communicator.Save, Fortress.ToString, WorldController.SaveWorld), so a separator changed here
/// must be changed there too, or old saves no longer split.
/// </summary>
public static class Tag
{
	/// <summary>
	/// Between characters: the attacker lists of a BattleResult and a fortress's units.
	/// </summary>
	public static readonly string[] CharacterSeparator = { "</ch>" };

	/// <summary>
	/// Between fortresses in the world save, and between the defender lists of a BattleResult.
	/// </summary>
	public static readonly string[] FortressSeparator = { "</fo>" };

	/// <summary>
	/// Between rulers in the world save.
	/// </summary>
	public static readonly string[] RulerSeparator = { "</ru>" };

	/// <summary>
	/// Between the "id|count" pairs of an inventory.
	/// </summary>
	public static readonly string[] ItemSeparator = { "</it>" };

	/// <summary>
	/// Between the id and the count of one inventory pair.
	/// </summary>
	public static readonly string[] ItemKeyValueSeparator = { "|" };

	/// <summary>
	/// Between the fortress indices of the attackable list in the world save.
	/// </summary>
	public static readonly string[] AttackableFortSeparator = { "," };
}
