/// <summary>
/// String helpers for labels.
/// </summary>
public static class HolyEmpireHelper
{
	/// <summary>
	/// Returns the text with its first character upper-cased and the rest unchanged, so
	/// "knight" gives "Knight" and "RED BRIGADE" stays as it is. Null and empty text come back as
	/// given.
	/// </summary>
	public static string Capitalize(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}

		return char.ToUpperInvariant(text[0]) + text.Substring(1);
	}
}
