using System;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A run of the program as a player plays it: a fresh save folder, a fixed seed, the start's commands.</summary>
	public class Play : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "zenvonix-test-" + Guid.NewGuid().ToString("N"));
		public readonly StringWriter Output = new StringWriter();
		Host host;

		public Play()
		{
			Directory.CreateDirectory(Folder);
		}

		/// <summary>Starts the program (again, on the same save).</summary>
		public Play Start()
		{
			var settings = new Settings { SaveFile = Path.Combine(Folder, "save.json"), ParseFile = Path.Combine(Folder, "parse.json"), Seed = 7 };
			host = new Host(settings, Output);
			host.Boot();
			return this;
		}

		public Play Run(params string[] lines)
		{
			foreach (string line in lines)
				host.Run(line);
			return this;
		}

		public bool Ended
		{
			get { return host.Ended; }
		}

		public string Scene
		{
			get { return Application.loadedLevelName; }
		}

		public static T Find<T>(string path) where T : Component
		{
			return Host.Find(path).GetComponent<T>();
		}

		/// <summary>Runs frames until the title screen waits for its tap.</summary>
		public Play ToTitle()
		{
			Run("wait 1");
			for (int i = 0; i < 40 && Find<UILabel>("startGameLabel").alpha == 0f; i++)
				Run("wait 0.5");
			return this;
		}

		/// <summary>A first start up to the main menu; with the tutorial done (as after the tutorial battle), a second start.</summary>
		public Play ToMenu(bool tutorialDone = true)
		{
			Start().ToTitle().Run("tap", "wait 5");
			if (!tutorialDone)
				return this;
			Data.FinishTutorial();
			return Start().ToTitle().Run("tap", "wait 5");
		}

		public void Dispose()
		{
			host?.Stop();
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
			Directory.Delete(Folder, true);
		}
	}
}
