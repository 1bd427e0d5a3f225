// Stand-in for the phone's share sheet: what is shared is printed.
using UnityEngine;

public class SocialNetworks
{
	public static void ShareURL(string p_title, string p_url)
	{
		Debug.Log("[share] " + p_title + " " + p_url);
	}
}
