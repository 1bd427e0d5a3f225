using UnityEngine;

/// <summary>
/// PlayerPrefs under the same keys; a bool is kept as 1 or 0.
/// </summary>
public class MxPlayerPrefs
{
	public static bool GetBool(string p_key)
	{
		return PlayerPrefs.GetInt(p_key) == 1;
	}

	public static void SetBool(string p_key, bool p_value)
	{
		PlayerPrefs.SetInt(p_key, p_value ? 1 : 0);
	}

	public static int GetInt(string p_key)
	{
		return PlayerPrefs.GetInt(p_key);
	}

	public static void SetInt(string p_key, int p_value)
	{
		PlayerPrefs.SetInt(p_key, p_value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
