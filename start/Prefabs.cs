/*
 * Makes the objects the game asks Resources and AssetBundle for; Host.Boot installs Build and
 * Bundle. Build handles a few paths itself and hands the rest to WorldMap.Prefab, then
 * Battle.Prefab. It gives null when neither knows the path.
 */
using System;
using UnityEngine;

namespace Start
{
	/// <summary>The prefabs the game loads with Resources.Load, and the unit bundles' assets.</summary>
	public static class Prefabs
	{
		public static GameObject Build(string path)
		{
			switch (path)
			{
			case "Prefabs/_Loading":
				return Loading();
			case "Prefabs/_Communicator":
				return Compose.Add<Communicator>("_Communicator").gameObject;
			case "_AzureGoogleAnalytics":
				var ga = Compose.Add<AzureGoogleAnalytics>("_AzureGoogleAnalytics");
				// The field points at a GoogleAnalyticsV3 on the prefab's own object.
				ga.ga = ga.gameObject.AddComponent<GoogleAnalyticsV3>();
				return ga.gameObject;
			case "_AzureIAP":
				var iap = Compose.Add<AzureIAP>("_AzureIAP");
				iap.loadingPanel.SetActive(false);
				return iap.gameObject;
			default:
				return WorldMap.Prefab(path) ?? Battle.Prefab(path);
			}
		}

		/// <summary>A unit bundle holds the unit's animation library.</summary>
		public static GameObject Bundle(string unitName)
		{
			var go = new GameObject(unitName);
			go.AddComponent<tk2dSpriteAnimation>();
			return go;
		}

		static GameObject Loading()
		{
			var loading = Compose.Add<LoadingController>("_Loading");
			Transform root = loading.LoadingRoot.transform;
			// The parts are moved under LoadingRoot, so hiding that root below hides them all
			// until loading shows it.
			foreach (GameObject part in new[] { loading.background, loading.tipsBox, loading.characterSprite.gameObject })
			{
				part.transform.SetParent(root, false);
				part.AddComponent<Renderer>();
			}
			loading.tipsText.transform.SetParent(root, false);
			loading.progressBar.transform.SetParent(root, false);
			loading.defaultShader = Shader.Find("Unlit/Transparent Colored");
			loading.LoadingRoot.SetActive(false);
			return loading.gameObject;
		}
	}
}
