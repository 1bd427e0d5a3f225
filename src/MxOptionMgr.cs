/*
 * Lazily created singleton over saved settings: play count, best score, unlocked box kinds, music
 * and vibration switches and a Google Play flag. Each setter saves at once. The play count goes
 * straight to PlayerPrefs; every other value goes through MxPlayerPrefs.
 */
using UnityEngine;

public class MxOptionMgr
{
	static MxOptionMgr s_instance = null;

	public MxOptionMgr()
	{
	}
	
	public static MxOptionMgr GetInstance()
	{
		// Built on first use, so it needs no scene object.
		if (s_instance == null)
			s_instance = new MxOptionMgr();
		return s_instance;
	}
	
	public void ClearAll()
	{
		// The metal-box, music and vibration settings are left as they are.
		SetGooglePlay(false);

		SetPlayCount(0);
		SetBestScore(0);

		SetPaperBox(false);
		SetStoneBox(false);
		SetSteelBox(false);
		SetBalloonBox(false);
	}

	public bool IsGooglePlay()
	{
		return MxPlayerPrefs.GetBool("GOOGLE_PLAY");
	}

	public void SetGooglePlay(bool enable)
	{
		MxPlayerPrefs.SetBool("GOOGLE_PLAY", enable);
		MxPlayerPrefs.Save();
	}

	public int GetPlayCount()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install reads a count of 0.
		return PlayerPrefs.GetInt("PLAY_COUNT");
	}
	
	public void SetPlayCount(int count)
	{
		PlayerPrefs.SetInt("PLAY_COUNT", count);
		PlayerPrefs.Save();
	}

	public void AddPlayCount()
	{
		// Read, increment and save, so each call makes one write.
		int count = GetPlayCount();
		count++;
		SetPlayCount(count);
	}

	public int GetBestScore()
	{
		return MxPlayerPrefs.GetInt("BEST");
	}
	
	public void SetBestScore(int best)
	{
		MxPlayerPrefs.SetInt("BEST", best);
		MxPlayerPrefs.Save();
	}

	public bool IsPaperBox()
	{
		return MxPlayerPrefs.GetBool("BOX_PAPER");
	}
	
	public void SetPaperBox(bool enable)
	{
		MxPlayerPrefs.SetBool("BOX_PAPER", enable);
		MxPlayerPrefs.Save();
	}

	public bool IsStoneBox()
	{
		return MxPlayerPrefs.GetBool("BOX_STONE");
	}
	
	public void SetStoneBox(bool enable)
	{
		MxPlayerPrefs.SetBool("BOX_STONE", enable);
		MxPlayerPrefs.Save();
	}

	public bool IsSteelBox()
	{
		return MxPlayerPrefs.GetBool("BOX_STEEL");
	}

	public void SetSteelBox(bool enable)
	{
		MxPlayerPrefs.SetBool("BOX_STEEL", enable);
		MxPlayerPrefs.Save();
	}

	public bool IsBalloonBox()
	{
		return MxPlayerPrefs.GetBool("BOX_BALLOON");
	}
	
	public void SetBalloonBox(bool enable)
	{
		MxPlayerPrefs.SetBool("BOX_BALLOON", enable);
		MxPlayerPrefs.Save();
	}

	public bool IsBoxMetal()
	{
		return MxPlayerPrefs.GetBool("BOX_Metal");
	}
	
	public void SetMetalBox(bool enable)
	{
		MxPlayerPrefs.SetBool("BOX_Metal", enable);
		MxPlayerPrefs.Save();
	}

	/// <summary>
	/// true means music is off.
	/// </summary>
	public void OffBGM(bool enable)
	{
		MxPlayerPrefs.SetBool("OFF_BGM", enable);
		MxPlayerPrefs.Save();
	}

	public bool GetOffBGM()
	{
		return MxPlayerPrefs.GetBool("OFF_BGM");
	}

	public void OffVibrate(bool enable)
	{
		MxPlayerPrefs.SetBool("OFF_VIBRATE", enable);
		MxPlayerPrefs.Save();
	}
	
	public bool GetOffVibrate()
	{
		return MxPlayerPrefs.GetBool("OFF_VIBRATE");
	}
}
