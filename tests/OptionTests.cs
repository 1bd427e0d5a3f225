/*
 * The test sets every option, then resets the engine twice on the same data folder. The first
 * reset checks that each value persisted without an explicit save. After ClearAll, the second
 * reset checks that the counts and unlocks are gone while the metal box, music-off and
 * vibration-off settings remain.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
	[Fact]
	public void EveryOptionIsSavedAtOnceAndClearAllKeepsMetalMusicAndVibration()
	{
		string path = Game.NewFolder();
		Engine.Reset(path);
		MxOptionMgr options = MxOptionMgr.GetInstance();
		options.SetPlayCount(4);
		options.SetBestScore(12);
		options.SetGooglePlay(true);
		options.SetPaperBox(true);
		options.SetStoneBox(true);
		options.SetSteelBox(true);
		options.SetBalloonBox(true);
		options.SetMetalBox(true);
		options.OffBGM(true);
		options.OffVibrate(true);
		// The assertions after this reset read only what the options left in the folder.
		Engine.Reset(path);
		Assert.Equal(4, options.GetPlayCount());
		Assert.Equal(12, options.GetBestScore());
		Assert.True(options.IsGooglePlay() && options.IsPaperBox() && options.IsStoneBox() && options.IsSteelBox() && options.IsBalloonBox());

		options.ClearAll();
		Engine.Reset(path);
		Assert.Equal(0, options.GetPlayCount());
		Assert.Equal(0, options.GetBestScore());
		Assert.False(options.IsGooglePlay() || options.IsPaperBox() || options.IsStoneBox() || options.IsSteelBox() || options.IsBalloonBox());
		Assert.True(options.IsBoxMetal() && options.GetOffBGM() && options.GetOffVibrate());
	}
}
