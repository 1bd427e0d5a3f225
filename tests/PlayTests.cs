/*
 * Drives the stacking game end to end through the shared Game harness, one fresh Game per using
 * block, and checks the visible outcome after each scripted step. Each step is a text command such
 * as "click X", "tap X", "key X", "drag X x y" or "wait seconds", and Do returns a one-line status
 * of mode, score, best, coins and the canvases shown. Side effects such as sounds, vibration, ads
 * and the leaderboard are checked by counting tagged lines in run.log. Saved data carries between
 * runs either through a reused dataPath or through values seeded with Game.Saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The title, the round and the screen effects, typed into the example as a person would.
/// </summary>
public class PlayTests
{
	/// <summary>
	/// Both shortcuts call GetInstance on every access rather than caching, so asserts read
	/// whichever manager the current Game has set up.
	/// </summary>
	static MxUIMgr ui { get { return MxUIMgr.GetInstance(); } }
	static MxGameMgr game { get { return MxGameMgr.GetInstance(); } }

	[Fact]
	public void LaunchShowsTheFirstRunTitleThenTheNormalOneWithSavedData()
	{
		string path;
		// The data path of the first run is reused by the second, so the second launch sees the
		// play count and prefs saved after one lost round.
		using (Game first = new Game()) {
			path = first.dataPath;
			Assert.Equal("mode=GM_READY score=0 best=0 coins=0 shown=mainMenuCanvas", first.Do(""));
			Assert.Equal(1, first.Count("[sound] play music"));
			// On a first launch the box selector sits at x 2 and the rate button is hidden; after
			// one finished round the second launch moves the selector to 0 and shows the button.
			Assert.Equal(2.0f, ui.selectBoxes.position.x);
			Assert.False(ui.buttonRate.gameObject.activeSelf);
			first.Do("click TapButton");
			first.Lose();
		}
		using (Game second = new Game(path)) {
			Assert.Equal(1, MxOptionMgr.GetInstance().GetPlayCount());
			Assert.Equal(0.0f, ui.selectBoxes.position.x);
			Assert.True(ui.buttonRate.gameObject.activeSelf);
		}
	}

	[Fact]
	public void PlayButtonAndWoodBoxStartARoundWithASwingingBox()
	{
		using (Game run = new Game()) {
			Assert.StartsWith("mode=GM_PLAY score=0", run.Do("click TapButton"));
			float x = run.box.transform.position.x;
			run.Do("wait 0.1");
			Assert.NotEqual(x, run.box.transform.position.x);
			// The swinging box stays kinematic until it is dropped.
			Assert.True(run.box.GetComponent<Rigidbody2D>().isKinematic);
		}
		using (Game run = new Game()) {
			Assert.StartsWith("mode=GM_PLAY", run.Do("tap buttonBoxWood"));
			Assert.Equal(BoxType.BT_WOOD, run.box.boxType);
		}
	}

	[Fact]
	public void DroppedBoxesStackCountEarnACoinMoveCameraAndBestLine()
	{
		using (Game run = new Game(Game.Saved(("BEST", 10)))) {
			run.Do("click TapButton");
			run.Stack(1);
			run.Do("wait 0.4");
			// The first dropped box rests at y -3.45, the height later reused as the stack's base.
			Assert.Equal(-3.45f, Engine.Behaviours(true).OfType<MxBox>().First().transform.position.y, 3);
			Assert.Equal(1, run.Count("[sound] play drop"));
			// Landing on the stack neither vibrates nor plays the water sound.
			Assert.Equal(0, run.Count("[vibrate]") + run.Count("[sound] play water"));
			// With a saved best of 10, the line is expected at the base height plus nine steps of
			// 1.6, that is -3.45 + 14.4 = 10.95.
			Assert.Equal(-3.45f + 1.6f * 9, ui.bestLine.position.y, 3);
			run.Stack(3);
			// Four counted boxes give score 4 and one coin, while the saved best of 10 is
			// unchanged.
			Assert.StartsWith("mode=GM_PLAY score=4 best=10 coins=1", run.Do("wait 0.4"));
			Assert.True(Camera.main.transform.position.y > 2.0f);
			// Four stacked boxes plus the new swinging one give five; the swinging box keeps its
			// collider off until it drops.
			Assert.Equal(5, Engine.Behaviours(true).OfType<MxBox>().Count());
			Assert.False(run.box.GetComponent<Collider2D>().enabled);
		}
	}

	[Fact]
	public void BoxInTheWaterEndsTheRoundWithTheEndScreen()
	{
		using (Game run = new Game()) {
			// With no video ready, a miss goes straight to GM_END instead of the adDialogue offer
			// seen in the rewarded-video test.
			UnityAdsManager.Instance.isVideoReady = false;
			run.Do("click TapButton");
			run.Stack(2);
			run.Miss();
			Assert.StartsWith("mode=GM_END score=2 best=2", run.Do("wait 1.5"));
			Assert.Equal(2, MxOptionMgr.GetInstance().GetBestScore());
			// The end canvas appears only after a further second beyond the switch to GM_END.
			Assert.EndsWith("shown=gameOverCanvas", run.Do("wait 1"));
			Assert.Equal("2", ui.textGameOver.text);
			Assert.Equal("NEW RECORD!!!", ui.textGameOverBest.text);
			Assert.Equal("2", ui.endScoreText.text);
			Assert.Contains("[leaderboard] score sent: 2", run.log);
			// This message is expected in the log even though the score was sent.
			Assert.Contains("An active access token is needed: log in first.", run.log);
		}
	}

	[Fact]
	public void EveryThirdEndedRoundShowsAnInterstitialAndTheBestStays()
	{
		using (Game run = new Game(Game.Saved(("BEST", 3)))) {
			for (int i = 0; i < 3; i++) {
				run.Do("click TapButton");
				run.Lose();
				Assert.Equal("BEST : 3", ui.textGameOverBest.text);
				// Only the third ended round logs an interstitial; play count is back to 0
				// afterwards.
				Assert.Equal(i == 2 ? 1 : 0, run.Count("[ad] interstitial shown"));
			}
			Assert.Equal(0, MxOptionMgr.GetInstance().GetPlayCount());
			Assert.Equal(3, MxOptionMgr.GetInstance().GetBestScore());
		}
	}

	[Fact]
	public void RewardedVideoYesContinuesWithTheScoreAndNoEndsTheRound()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Stack(1);
			run.Miss();
			// A miss with a video ready keeps GM_PLAY and adds adDialogue over the play canvas.
			Assert.Equal("mode=GM_PLAY score=1 best=0 coins=0 shown=gamePlayCanvas,adDialogue", run.Do("wait 1.5"));
			run.Do("click Yes", "wait 0.1");
			Assert.Contains("[ad] rewarded video played to its end", run.log);
			// The watched flag is cleared again once the round continues.
			Assert.False(UnityAdsManager.Instance.isVideoWatched);
			Assert.Equal("mode=GM_PLAY score=1 best=0 coins=0 shown=gamePlayCanvas", run.Do(""));
			Assert.Single(Engine.Behaviours(true).OfType<MxBox>());
			run.Stack(1);
			// The one vibration comes from the first miss; landing after the continue adds none.
			Assert.Equal(1, run.Count("[vibrate]"));
			run.Miss();
			run.Do("wait 1.5");
			Assert.StartsWith("mode=GM_END score=2 best=2", run.Do("click No"));
		}
	}

	[Fact]
	public void EndScreenRetriesAfterTheFirstPlayAndGoesBackToTheTitle()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Lose();
			// Retry stays hidden after the first round and becomes usable after later ones.
			Assert.False(ui.buttonRetry.gameObject.activeSelf);
			Assert.StartsWith("mode=GM_READY", run.Do("tap buttonTitle"));
			run.Do("click TapButton");
			run.Lose();
			Assert.StartsWith("mode=GM_PLAY", run.Do("tap buttonRetry"));
			run.Lose();
			Assert.StartsWith("mode=GM_READY score=0 best=0 coins=0 shown=mainMenuCanvas", run.Do("click RestartButton"));
		}
	}

	[Fact]
	public void BackKeyPausesInPlayAndQuitsOnTheTitle()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			// Escape during play opens the pause canvas and also shows an interstitial.
			Assert.EndsWith("shown=pauseCanvas", run.Do("key escape"));
			Assert.Equal(1, run.Count("[ad] interstitial shown"));
			Assert.EndsWith("shown=gamePlayCanvas", run.Do("click NoButton"));
			run.Do("key escape");
			Assert.Equal("mode=GM_READY score=0 best=0 coins=0 shown=mainMenuCanvas", run.Do("click YesButton"));
			Assert.EndsWith("shown=quitCanvas", run.Do("key escape"));
			Assert.EndsWith("shown=mainMenuCanvas", run.Do("click NoButton"));
			// Confirming quit on the title sets the quitting flag and leaves PlayerPrefs.txt in
			// the data directory.
			run.Do("key escape", "click YesButton");
			Assert.True(Engine.isQuitting);
			Assert.True(File.Exists(Path.Combine(run.dataPath, "PlayerPrefs.txt")));
		}
	}

	[Fact]
	public void MusicButtonsStopAndPlayTheMusicAndTheChoiceIsSaved()
	{
		string path;
		using (Game run = new Game()) {
			path = run.dataPath;
			// The On button is the one shown while music plays, so clicking it stops the music and
			// shows the Off button.
			run.Do("click MusicOnButton");
			Assert.Contains("[sound] stop music", run.log);
			Assert.True(ui.BtnMusicOff.activeSelf);
		}
		using (Game run = new Game(path)) {
			// The saved choice means a relaunch plays no music until MusicOffButton is clicked.
			Assert.Equal(0, run.Count("[sound] play music"));
			Assert.True(ui.BtnMusicOff.activeSelf);
			run.Do("click MusicOffButton");
			Assert.Equal(1, run.Count("[sound] play music"));
		}
		using (Game run = new Game(Game.Saved(("PLAY_COUNT", 1)))) {
			run.Do("tap buttonBGMon");
			Assert.True(MxOptionMgr.GetInstance().GetOffBGM());
			run.Do("tap buttonBGMoff");
			Assert.False(MxOptionMgr.GetInstance().GetOffBGM());
			// Music plays at launch and again when buttonBGMoff turns it back on.
			Assert.Equal(2, run.Count("[sound] play music"));
		}
	}

	[Fact]
	public void BoxInTheWaterVibratesOnlyWhileVibrationIsOn()
	{
		using (Game run = new Game()) {
			// VibrateOnButton turns vibration off, so the lost round logs no vibration until
			// VibrateOffButton turns it back on.
			run.Do("click VibrateOnButton", "click TapButton");
			run.Lose();
			Assert.Equal(0, run.Count("[vibrate]"));
			run.Do("click VibrateOffButton", "click TapButton");
			run.Miss();
			run.Do("wait 1.5");
			Assert.Equal(1, run.Count("[vibrate]"));
		}
	}

	[Fact]
	public void ScreenshotZoomsOutWritesAPngAndZoomsBack()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Stack(4);
			float zoom = Camera.main.orthographicSize;
			run.Do("tap buttonScreenShot", "wait 0.3");
			// The camera zooms out by more than 0.2 during the capture and is back at its old size
			// 2 seconds later.
			Assert.True(Camera.main.orthographicSize > zoom + 0.2f);
			run.Do("wait 2");
			Assert.Equal(zoom, Camera.main.orthographicSize, 3);
			// Exactly one png must exist; its first bytes and a slice of its header are compared
			// with fixed values.
			byte[] png = File.ReadAllBytes(Directory.GetFiles(run.dataPath, "*.png").Single());
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
			Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
			Assert.True(ui.buttonScreenShot.gameObject.activeSelf);
		}
	}

	[Fact]
	public void FadeKeysFadeTheScreenInAndOut()
	{
		using (Game run = new Game()) {
			Image fade = FadeManager.Instance.fadeImage;
			// Key a raises the fade alpha to about half by 0.6 s and to full by 1.6 s; key b drops
			// it back to 0 within 0.6 s.
			run.Do("key a", "wait 0.6");
			Assert.InRange(fade.color.a, 0.4f, 0.6f);
			run.Do("wait 1");
			Assert.Equal(1.0f, fade.color.a);
			run.Do("key b", "wait 0.6");
			Assert.Equal(0.0f, fade.color.a);
		}
	}

	[Fact]
	public void CloudsDriftLeftAndRespawnOnTheRight()
	{
		using (Game run = new Game()) {
			Transform cloud = Engine.Find("Cloud1").transform;
			float x = cloud.position.x;
			run.Do("wait 0.5");
			// A drift of 1.0 in 0.5 s means clouds move left at 2 units per second.
			Assert.Equal(x - 1.0f, cloud.position.x, 1);
			run.Do("wait 0.6");
			// Once past its left limit a cloud is respawned with x in 9.5..20, scale in 3..5 and y
			// in -3..5.
			Assert.InRange(cloud.position.x, 9.5f, 20.0f);
			Assert.InRange(cloud.localScale.x, 3.0f, 5.0f);
			Assert.InRange(cloud.position.y, -3.0f, 5.0f);
		}
	}

	[Fact]
	public void SliderMovesTheBoxSelectorWithinItsBounds()
	{
		using (Game run = new Game()) {
			// Dragging to 700 puts the thumb at x 2 and the selector at -4; a drag to 360 gives
			// -2.
			run.Do("drag slider 700 400");
			Assert.Equal(2.0f, ui.slider.Find("thumb").position.x);
			Assert.Equal(-4.0f, ui.selectBoxes.position.x);
			run.Do("drag slider 360 400");
			Assert.Equal(-2.0f, ui.selectBoxes.position.x, 3);
		}
	}

	[Fact]
	public void SkillLineFollowsTheBoxAndSkillSlowResetsTheSwing()
	{
		using (Game run = new Game()) {
			run.Do("click SkillLine", "click TapButton");
			Assert.True(game.line.gameObject.activeSelf);
			run.Stack(3);
			run.Do("wait 0.1");
			// The skill line's x matches the swinging box's x.
			Assert.Equal(run.box.transform.position.x, game.line.position.x);
			run.Do("click SkillSlow");
			float x = run.box.transform.position.x;
			Engine.Frame();
			// After SkillSlow a single frame moves the box by exactly 5/60, about 0.083.
			Assert.Equal(5.0f / 60.0f, Mathf.Abs(run.box.transform.position.x - x), 3);
			run.Do("click SkillLine");
			Assert.False(game.line.gameObject.activeSelf);
		}
	}

	[Fact]
	public void BoxInTheWaterDuringPlaySplashes()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Miss();
			run.Do("wait 1");
			Assert.Equal(1, run.Count("[sound] play water"));
			Assert.NotNull(Engine.Find("WaterDrop(Clone)"));
		}
	}

	[Fact]
	public void CoinSoundOnEachCountDropSoundOnFirstLandingOneMusicTrack()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Stack(2);
			run.Do("wait 2");
			Assert.Equal(2, run.Count("[sound] play coin"));
			Assert.Equal(2, run.Count("[sound] play drop"));
			Assert.Equal(1, run.Count("[sound] play music"));
		}
	}

	[Fact]
	public void FallingBoxCountsOnlyOnceItStaysStillBetweenTwoSamples()
	{
		using (Game run = new Game()) {
			// A bare tap drops the box; after 1.2 s it has landed at -3.45 but is not yet counted,
			// and 0.4 s later the score becomes 1.
			run.Do("click TapButton", "tap", "wait 1.2");
			Assert.Equal(-3.45f, run.box.transform.position.y, 3);
			Assert.Equal(0, game.GetScore());
			run.Do("wait 0.4");
			Assert.Equal(1, game.GetScore());
		}
	}

	[Fact]
	public void ZoomAndCameraOffsetFollowTheHeight()
	{
		using (Game run = new Game()) {
			// Height 5 gives zoom 6.5 and height 30 gives 10, while the camera offset is 0.625 at
			// height 5 and 0 at both 0 and 30.
			Assert.Equal(6.5f, game.GetZoomForHeight(5), 3);
			Assert.Equal(10.0f, game.GetZoomForHeight(30));
			Assert.Equal(0.625f, game.GetAddYForHeight(5), 3);
			Assert.Equal(0.0f, game.GetAddYForHeight(0));
			Assert.Equal(0.0f, game.GetAddYForHeight(30));
		}
	}

	[Fact]
	public void BestLineStandsAtTheBestHeightOrAtStackToHere()
	{
		using (Game run = new Game(Game.Saved(("BEST", 5)))) {
			run.Do("click TapButton");
			// A best of 5 puts the line at 3.55 with "BEST : 5"; a best of 4 gives 1.95 and the
			// text "STACK TO HERE".
			Assert.Equal(3.55f, ui.bestLine.position.y, 3);
			Assert.Equal("BEST : 5", ui.textBest.text);
		}
		using (Game run = new Game(Game.Saved(("BEST", 4)))) {
			run.Do("click TapButton");
			Assert.Equal(1.95f, ui.bestLine.position.y, 3);
			Assert.Equal("STACK TO HERE", ui.textBest.text);
		}
	}

	[Fact]
	public void BoxesFarBelowTheNewestOneFreeze()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Stack(9);
			MxBox[] boxes = Engine.Behaviours(true).OfType<MxBox>().ToArray();
			Assert.Equal(10, boxes.Length);
			// After nine stacked boxes, the first listed box is expected kinematic and the second
			// still simulated.
			Assert.True(boxes[0].GetComponent<Rigidbody2D>().isKinematic);
			Assert.False(boxes[1].GetComponent<Rigidbody2D>().isKinematic);
		}
	}
}
