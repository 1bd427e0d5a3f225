/*
 * These tests drive the example as a player would. Each one opens a Game, optionally over a folder
 * that Game.Saved filled with player prefs, and sends it "click", "tap" and "wait" commands
 * through Do. It then checks the returned status line (mode, score, best, coins, shown canvases),
 * the option manager, scene objects and printed lines such as "[open] ", "[share] " and
 * "[leaderboard]". The using block makes Dispose restore the console and fail the test if any
 * "[exception]" line was printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus that go through outside services, typed into the example as a person would.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// These are looked up at each use rather than held in a static field. Each Game builds its own
	/// scene, and the tests run one at a time.
	/// </summary>
	static MxUIMgr ui { get { return MxUIMgr.GetInstance(); } }
	static MxOptionMgr options { get { return MxOptionMgr.GetInstance(); } }

	[Fact]
	public void ShopBuysACharacterWithCoinsAndARoundFromTheTitlePlaysIt()
	{
		// The save starts with 60 coins, and the purchase leaves coins=10, so character 2 costs 60
		// - 10 = 50.
		using (Game run = new Game(Game.Saved(("Coins", 60)))) {
			Assert.EndsWith("shown=shopCanvas", run.Do("click ShopButton"));
			Assert.StartsWith("mode=GM_READY score=0 best=0 coins=10", run.Do("click CharacterButton2"));
			Assert.True(options.IsStoneBox());
			Assert.Equal(2, PlayerPrefs.GetInt("Character"));
			Assert.False(ui.lockImages[0].activeSelf);
			run.Do("click BackButton", "click TapButton");
			// BackButton returns to the title and TapButton starts a round; the newest box takes
			// the chosen character's type.
			Assert.Equal(BoxType.BT_STONE, run.box.boxType);
		}
	}

	[Fact]
	public void ShopFailsWithoutEnoughCoinsAndOnlyChoosesOwnedOnes()
	{
		// 80 coins is too few for character 4, while character 2 is already owned through the
		// saved LockImage0 = 1.
		using (Game run = new Game(Game.Saved(("Coins", 80), ("LockImage0", 1)))) {
			run.Do("click ShopButton");
			Assert.EndsWith("coins=80 shown=shopCanvas,purchaseFail", run.Do("click CharacterButton4"));
			Assert.False(options.IsSteelBox());
			// The purchase-fail panel hides again within 2.6 s of game time, and the shop stays.
			Assert.EndsWith("shown=shopCanvas", run.Do("wait 2.6"));
			// Coins stay at 80, so choosing an owned character costs nothing and returns to the
			// title.
			Assert.Contains("coins=80 shown=mainMenuCanvas", run.Do("click CharacterButton2"));
			Assert.Equal(2, PlayerPrefs.GetInt("Character"));
			run.Do("click CharacterButton1");
			Assert.Equal(1, PlayerPrefs.GetInt("Character"));
		}
	}

	[Fact]
	public void FacebookLoginGreetsListsTheScoresAndLogsOut()
	{
		using (Game run = new Game()) {
			FBManager facebook = FBManager.Instance;
			run.Do("click FBLogin");
			// Game time stops while the login dialog is open.
			Assert.Equal(0.0f, Time.timeScale);
			// The dialog cancelled: no error and no login. The stand-in's own answer follows.
			typeof(FBManager).GetMethod("AuthCallBack", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(facebook, new object[] { new Cancelled() });
			Assert.Equal(1.0f, Time.timeScale);
			Assert.True(facebook.DialogueNotLoggedIn.activeSelf);
			run.Do("wait 0.1");
			Assert.Equal(1.0f, Time.timeScale);
			Assert.True(facebook.DialogueLoggedIn.activeSelf);
			Assert.Equal("Hi, " + Environment.UserName, facebook.DialogueUserName.GetComponent<Text>().text);
			Assert.Equal(128, facebook.DialogueProfilePic.GetComponent<Image>().sprite.texture.width);
			run.Do("click TapButton");
			// Stacking one box and then losing gives a round score of 1, which the score row shows
			// later.
			run.Stack(1);
			run.Lose();
			run.Do("click FacebookButton", "wait 0.1");
			Transform row = facebook.scrollScoreList.transform.Find("ScoreEntryPanel(Clone)");
			// Only the player's own entry is listed, so the list has one child.
			Assert.Equal(1, facebook.scrollScoreList.transform.childCount);
			Assert.Equal(Environment.UserName, row.Find("FriendName").GetComponent<Text>().text);
			Assert.Equal("1", row.Find("FriendScore").GetComponent<Text>().text);
			Assert.NotNull(row.Find("FriendPic").GetComponent<Image>().sprite);
			Assert.EndsWith("shown=mainMenuCanvas", run.Do("click FBLogout"));
			Assert.True(facebook.DialogueNotLoggedIn.activeSelf);
		}
	}

	/// <summary>
	/// This is a cancelled login: Error is null, and the cancelled flag appears both in the
	/// dictionary and in the raw JSON.
	/// </summary>
	class Cancelled : ILoginResult
	{
		public string Error { get { return null; } }
		public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object> { ["cancelled"] = true }; } }
		public string RawResult { get { return "{\"cancelled\":true}"; } }
	}

	[Fact]
	public void ScorePostedBeforeLoginIsAnsweredWithAnError()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			// Losing without logging in still posts the score, which is answered with the
			// access-token error and no success line.
			Assert.EndsWith("shown=gameOverCanvas", run.Lose());
			Assert.Contains("An active access token is needed: log in first.", run.log);
			Assert.DoesNotContain("Score Submitted Successfully", run.log);
		}
	}

	[Fact]
	public void LeaderboardGetsTheBestAtRoundEndAndShowsIt()
	{
		using (Game run = new Game()) {
			run.Do("click TapButton");
			run.Stack(1);
			run.Lose();
			Assert.Contains("[leaderboard] score sent: 1", run.log);
			run.Do("tap buttonLeaderboard", "click Leaderboard");
			// The tap on the end screen and the click on the title each print the best score of 1
			// once.
			Assert.Equal(2, run.Count("[leaderboard] best score: 1"));
		}
	}

	[Fact]
	public void ShareRateAndMoreGamesOpenTheirPages()
	{
		using (Game run = new Game()) {
			// Three clicks produce two "[open] " lines. The first is the URL that the "[share] "
			// line ends with; the second is a different https page.
			run.Do("click Share", "click Rate", "click More");
			string[] opened = run.Lines("[open] ");
			Assert.Equal(2, opened.Length);
			Assert.StartsWith("https://", opened[0]);
			Assert.EndsWith(" " + opened[0], run.Lines("[share] ").Single());
			Assert.StartsWith("https://", opened[1]);
			Assert.NotEqual(opened[0], opened[1]);
			run.Do("click TapButton");
			run.Lose();
			run.Do("tap buttonShareURL");
			// The end screen's share button adds a second share line.
			Assert.Equal(2, run.Count("[share]"));
		}
	}

	[Fact]
	public void RateAndLikeOnTheTitleUnlockTheStoneAndBalloonBoxes()
	{
		using (Game run = new Game(Game.Saved(("PLAY_COUNT", 1)))) {
			run.Do("tap buttonMoreGames", "click More");
			string[] opened = run.Lines("[open] ");
			Assert.Equal(2, opened.Length);
			// The title's more-games button and the More button open the same page.
			Assert.Equal(opened[1], opened[0]);
			// The stone box unlocks between 1.9 s and 2.1 s after the rate tap, and its hider is
			// then turned off.
			run.Do("tap buttonRate", "wait 1.9");
			Assert.Contains("[open] TODO: your app in app store url here.", run.log);
			Assert.False(options.IsStoneBox());
			run.Do("wait 0.2");
			Assert.True(options.IsStoneBox());
			Assert.False(ui.hiderBoxStone.gameObject.activeSelf);
			run.Do("tap buttonLike", "wait 2.1");
			Assert.True(options.IsBalloonBox());
			// Tapping an unlocked box on the title starts play at once with that box type.
			Assert.StartsWith("mode=GM_PLAY", run.Do("tap buttonBoxStone"));
			Assert.Equal(BoxType.BT_STONE, run.box.boxType);
		}
	}

	[Fact]
	public void CrossPromotionChangesItsIconEvery3SecondsAndOpensThatGame()
	{
		using (Game run = new Game()) {
			Image icon = Engine.Find("InAppPromotion").GetComponent<Image>();
			Sprite first = icon.overrideSprite;
			run.Do("wait 2.9");
			Assert.Equal(first, icon.overrideSprite);
			run.Do("wait 0.2");
			// The icon changes between 2.9 s and 3.1 s.
			Assert.NotEqual(first, icon.overrideSprite);
			run.Do("click InAppPromotion");
			// The URL ends with the sprite's name minus its first four characters; a sprite named
			// abcd7 would open .../game7.
			Assert.Contains("[open] https://example.com/game" + icon.overrideSprite.name.Substring(4), run.log);
		}
	}
}
