using System;

namespace Start
{
	/// <summary>
	/// Starts the game at SplashSetup and plays one command a line from standard input:
	/// tap PATH, drag PATH DX DY, wait SECONDS, key escape, answer CHOICE, show, quit.
	/// Settings: --save FILE, --parse FILE, --seed N (or ZENVONIX_SAVE, ZENVONIX_PARSE, ZENVONIX_SEED).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var settings = Settings.From(args);
			var host = new Host(settings, Console.Out);
			host.Boot();
			string line;
			while (!host.Ended && (line = Console.In.ReadLine()) != null)
			{
				try
				{
					host.Run(line);
				}
				catch (ArgumentException e)
				{
					Console.Out.WriteLine("[start] " + e.Message);
				}
			}
			host.Stop();
			return 0;
		}
	}
}
