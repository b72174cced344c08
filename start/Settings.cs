/*
 * Collects the run's settings. The defaults come from the ZENVONIX_ environment variables, or else
 * files in a zenvonix folder under local application data. Command-line pairs then override them.
 */
using System;
using System.IO;

namespace Start
{
	/// <summary>The start's settings: where the save and the Parse store live, and the random seed.</summary>
	public class Settings
	{
		public string SaveFile;
		public string ParseFile;
		public int Seed;

		public static Settings From(string[] args)
		{
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zenvonix");
			var s = new Settings
			{
				SaveFile = Environment.GetEnvironmentVariable("ZENVONIX_SAVE") ?? Path.Combine(data, "save.json"),
				ParseFile = Environment.GetEnvironmentVariable("ZENVONIX_PARSE") ?? Path.Combine(data, "parse.json"),
				Seed = int.TryParse(Environment.GetEnvironmentVariable("ZENVONIX_SEED"), out int seed) ? seed : Environment.TickCount,
			};
			// Arguments are read in flag and value pairs, and a last argument without a value is
			// ignored. An unknown flag throws, before Main's loop starts.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
				case "--save":
					s.SaveFile = args[i + 1];
					break;
				case "--parse":
					s.ParseFile = args[i + 1];
					break;
				case "--seed":
					s.Seed = int.Parse(args[i + 1]);
					break;
				default:
					throw new ArgumentException("unknown setting " + args[i]);
				}
			}
			return s;
		}
	}
}
