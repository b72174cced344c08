using System;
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
				SplashSetup();
				break;
			case "MainMenu":
				Cameras();
				break;
			default:
				Console.Error.WriteLine("[start] no composition for scene " + name);
				break;
			}
		}

		/// <summary>The world camera (tagged MainCamera) and NGUI's camera.</summary>
		static void Cameras()
		{
			Engine.Spawn(() =>
			{
				GameObject cam = Compose.Node("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				return cam;
			});
			Engine.Spawn(() =>
			{
				GameObject root = Compose.Node("UI Root");
				Compose.Add<UICamera>("Camera", root.transform).gameObject.AddComponent<Camera>();
				return root;
			});
		}

		static void SplashSetup()
		{
			Cameras();
			Engine.Spawn(() =>
			{
				var splash = Compose.Add<SplashMenuController>("SplashMenuController");
				Transform t = splash.transform;
				splash.Title = Compose.Add<AzureScaleTweener>("Title", t);
				splash.flash = Compose.Add<AzureScaleTweener>("flash", t);
				splash.blinker.sprMat = Compose.Add<UI2DSprite>("Blink", t);
				splash.artwork = Compose.Add<Renderer>("artwork", t);
				splash.errorPanel.SetActive(false);
				splash.startGameLabel.text = "Tap to start";
				splash.loadingLabel.text = "Loading";
				return splash.gameObject;
			});
			Engine.Spawn(() =>
			{
				GameObject back = Compose.Node("AndroidBackButtonController");
				Compose.Add<ExitButtonAndroid>("ExitButtonAndroid", back.transform).gameObject.SetActive(false);
				back.AddComponent<AndroidBackButtonController>();
				return back;
			});
			Engine.Spawn(() => Compose.Add<PlayerController>("PlayerController").gameObject);
			Engine.Spawn(() => Compose.Add<AndroidPermission>("AndroidPermission").gameObject);
			Engine.Spawn(() => Compose.Add<TestNotif>("TestNotif").gameObject);
		}
	}
}
