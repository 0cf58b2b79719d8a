// Stand-in for the AdMob plugin: no ad service; it only logs what it was asked to show.
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType
	{
		SmartBanner
	}

	public enum AdLayout
	{
		TopCenter
	}

	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance()
	{
		return instance;
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		Debug.Log("AdMob: banner " + type + " at " + layout);
	}

	public void LoadInterstitialAd()
	{
		Debug.Log("AdMob: interstitial");
	}
}
