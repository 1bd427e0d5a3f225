// Stand-in for the game's Unity Ads manager and the Unity Ads service behind it: a rewarded video
// is always loaded here, and showing it plays it to its end at once.
using UnityEngine;

public class UnityAdsManager
{
	public static UnityAdsManager Instance = new UnityAdsManager();

	public bool isVideoReady = true;
	public bool isVideoWatched = false;

	public void ShowUnityRewardedVideoAd()
	{
		Debug.Log("[ad] rewarded video played to its end");
		isVideoWatched = true;
	}
}
