/*
 * Holds the units hit and killed by support fire, their damage texts and the isAllies flag.
 */
using System.Collections.Generic;

public class SupportFireResult {
	public List<InGameCharacter> affectedUnits;
	public List<InGameCharacter> killedUnits;
	public List<string> damageTexts;
	public bool isAllies;
}
