/*
 * Turns a scene name into a builder for Engine.SpawnScene; Host.Boot installs Build as the
 * engine's scene builder. An unknown name only logs to standard error and builds nothing. Every
 * builder starts from Cameras, which yields the world camera first and the UI root second.
 * WorldMap.Build relies on that order when it reads roots[0] and roots[1].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The scenes the game loads by name: per scene, the objects the code finds or that drive it,
	/// with the references the scene would have set.
	/// </summary>
	public static class Scenes
	{
		public static void Build(string name)
		{
			switch (name)
			{
			case "SplashSetup":
				Engine.SpawnScene(SplashSetup);
				break;
			case "MainMenu":
				Engine.SpawnScene(MainMenu.Build);
				break;
			case "WorldMap1":
				Engine.SpawnScene(WorldMap.Build);
				break;
			case "BattleSimulator":
				Engine.SpawnScene(Battle.Build);
				break;
			default:
				Console.Error.WriteLine("[start] no composition for scene " + name);
				break;
			}
		}

		/// <summary>The world camera (tagged MainCamera) and NGUI's camera.</summary>
		public static IEnumerable<GameObject> Cameras()
		{
			GameObject cam = Compose.Node("Main Camera");
			// The MainCamera tag is what Camera.main finds, and Host.ScreenPoint uses it to place
			// taps.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			yield return cam;
			GameObject root = Compose.Node("UI Root");
			// NGUI's UICamera sits on a child named "Camera" under UI Root, with its own Camera.
			Compose.Add<UICamera>("Camera", root.transform).gameObject.AddComponent<Camera>();
			yield return root;
		}

		static IEnumerable<GameObject> SplashSetup()
		{
			foreach (GameObject cam in Cameras())
				yield return cam;
			var splash = Compose.Add<SplashMenuController>("SplashMenuController");
			Transform t = splash.transform;
			splash.Title = Compose.Add<AzureScaleTweener>("Title", t);
			splash.flash = Compose.Add<AzureScaleTweener>("flash", t);
			splash.blinker.sprMat = Compose.Add<UI2DSprite>("Blink", t);
			splash.artwork = Compose.Add<Renderer>("artwork", t);
			splash.errorPanel.SetActive(false);
			splash.startGameLabel.text = "Tap to start";
			splash.loadingLabel.text = "Loading";
			yield return splash.gameObject;
			GameObject back = Compose.Node("AndroidBackButtonController");
			// The exit button is made under its controller's object and starts hidden.
			Compose.Add<ExitButtonAndroid>("ExitButtonAndroid", back.transform).gameObject.SetActive(false);
			back.AddComponent<AndroidBackButtonController>();
			yield return back;
			yield return Compose.Add<PlayerController>("PlayerController").gameObject;
			yield return Compose.Add<AndroidPermission>("AndroidPermission").gameObject;
			yield return Compose.Add<TestNotif>("TestNotif").gameObject;
		}
	}
}
