using UnityEngine;

/// <summary>
/// Stands in for the banner-ad service: no ad is fetched or drawn. It only keeps whether its
/// banner is up. The banner goes up on Start while Data.ShouldLoadAds holds (no paid purchase
/// yet), and HideBanner takes it down.
/// </summary>
public class AzureAdMobAds : MonoBehaviour
{
	private bool bannerShown;

	public bool BannerShown
	{
		get
		{
			return bannerShown;
		}
	}

	void Start ()
	{
		bannerShown = Data.ShouldLoadAds();
	}

	public void HideBanner ()
	{
		bannerShown = false;
	}
}
