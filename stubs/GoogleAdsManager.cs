// Stand-in for the game's Google Mobile Ads manager and the ad service behind it: an interstitial
// is only printed.
using UnityEngine;

public class GoogleAdsManager
{
	public static GoogleAdsManager Instance = new GoogleAdsManager();

	public void ShowInterstitial()
	{
		Debug.Log("[ad] interstitial shown");
	}
}
