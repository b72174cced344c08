/*
 * Reads the major iOS version number from SystemInfo.operatingSystem.
 */
using UnityEngine;

public class AzureIOSUtilities : MonoBehaviour
{
	public static float iOSVersion
	{
		get
		{
			float version = -1;
			string text = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			int dot = text.IndexOf('.');
			// For example, "iPhone OS 7.1" becomes "7.1" and parses as 7. If parsing fails,
			// TryParse sets version to 0.
			float.TryParse(dot > 0 ? text.Substring(0, dot) : text, out version);
			
			return version;
		}
	}

	void Start ()
	{
		
	}
}
