/*
 * Drives the game's menus and touch input from the game mode that MxGameMgr reports. Each frame,
 * Update reads that mode and routes Escape presses and "Fire1" taps to the ready, play or end
 * handlers. Those handlers raycast at the tap point and compare the hit transform with the button
 * fields. MxGameMgr calls back into the Show/Hide methods to swap the world-space title, play and
 * end elements, while the Canvas fields form a separate UI layer that DisableAllCanvas clears
 * before exactly one canvas is re-enabled. Box unlock flags are cached from MxOptionMgr by
 * loadBoxHide, and coins, the chosen character and shop lock states live in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Scene component whose most recent Awake call makes it the instance that GetInstance returns.
/// </summary>
public class MxUIMgr : MonoBehaviour
{

	//--- Add Start
	/// <summary>
	/// store the reference to main menu
	/// </summary>
	public Canvas mainMenuCanvas;
	
	/// <summary>
	/// store the reference to pause menu
	/// </summary>
	public Canvas pauseCanvas;

	/// <summary>
	/// store the reference to gameover menu
	/// </summary>
	public Canvas gameOverCanvas;

	/// <summary>
	/// store the reference to quit/exit canvas
	/// </summary>
	public Canvas quitCanvas;

	/// <summary>
	/// store the reference to shop canvas
	/// </summary>
	public Canvas shopCanvas;

	/// <summary>
	/// store the reference to gameplay canvas
	/// </summary>
	public Canvas gamePlayCanvas;

	/// <summary>
	/// store the reference to facebook canvas
	/// </summary>
	public Canvas facebookCanvas;

	/// <summary>
	/// store the text score
	/// </summary>
	public Transform textScore;
	
	/// <summary>
	/// store the game over
	/// </summary>
	public Transform GameOver;
	
	/// <summary>
	/// store the text gameover
	/// </summary>
	public TextMesh textGameOver;
	
	/// <summary>
	/// store the text gameover best
	/// </summary>
	public TextMesh textGameOverBest;
	
	/// <summary>
	/// store the text best
	/// </summary>
	public TextMesh textBest;
	
	/// <summary>
	/// store the text start
	/// </summary>
	public Transform textStart;
	
	/// <summary>
	/// store the select boxes
	/// </summary>
	public Transform selectBoxes;
	
	/// <summary>
	/// store the slider
	/// </summary>
	public Transform slider;
	
	/// <summary>
	/// store the help
	/// </summary>
	public Transform help;
	
	/// <summary>
	/// store the button box wood
	/// </summary>
	public Transform buttonBoxWood;
	
	/// <summary>
	/// store the button box stone
	/// </summary>
	public Transform buttonBoxStone;
	
	/// <summary>
	/// store the button box paper
	/// </summary>
	public Transform buttonBoxPaper;

	/// <summary>
	/// store the button box Steel
	/// </summary>
	public Transform buttonBoxSteel;
	
	/// <summary>
	/// store the button box balloon
	/// </summary>
	public Transform buttonBoxBalloon;

	/// <summary>
	/// store the button box Metal
	/// </summary>
	public Transform buttonBoxMetal;
	
	/// <summary>
	/// store the hider box stone
	/// </summary>
	public Transform hiderBoxStone;

	/// <summary>
	/// store the hider box paper
	/// </summary>
	public Transform hiderBoxPaper;

	/// <summary>
	/// Cover over the steel box button. ShowTitleMenu enables it while useBoxSteel is false and
	/// disables it once the box is unlocked.
	/// </summary>
	public Transform hiderBoxSteel;

	/// <summary>
	/// Cover over the balloon box button, toggled by ShowTitleMenu from useBoxBalloon.
	/// </summary>
	public Transform hiderBoxBalloon;

	/// <summary>
	/// Cover over the metal box button, toggled by ShowTitleMenu from useBoxMetal.
	/// </summary>
	public Transform hiderBoxMetal;
	
	/// <summary>
	/// A tap on this in ready mode opens a link and, if the stone box is still locked, unlocks it
	/// two seconds later through OpenStoneBox.
	/// </summary>
	public Transform buttonRate;


	/// <summary>
	/// A tap on this in ready mode opens a link and, if the balloon box is still locked, unlocks it
	/// two seconds later through OpenBalloonBox.
	/// </summary>
	public Transform buttonLike;
	
	/// <summary>
	/// World-space music button pair. Only one of buttonBGMon and buttonBGMoff is enabled at a
	/// time, mirroring BtnMusicOn and BtnMusicOff on the canvas layer.
	/// </summary>
	public Transform buttonBGMon;
	
	/// <summary>
	/// store the button bgm off
	/// </summary>
	public Transform buttonBGMoff;
	
	/// <summary>
	/// store the button vibration on
	/// </summary>
	public Transform buttonVibOn;
	
	/// <summary>
	/// store the button vibration off
	/// </summary>
	public Transform buttonVibOff;
	
	/// <summary>
	/// store the button retry
	/// </summary>
	public Transform buttonRetry;
	
	/// <summary>
	/// store the button title
	/// </summary>
	public Transform buttonTitle;
	
	/// <summary>
	/// store the button leaderboard
	/// </summary>
	public Transform buttonLeaderboard;
	
	/// <summary>
	/// store the button share URL
	/// </summary>
	public Transform buttonShareURL;

	/// <summary>
	/// store the button screenshot
	/// </summary>
	public Transform buttonScreenShot;

	/// <summary>
	/// A tap on this in ready mode calls More.
	/// </summary>
	public Transform buttonMoreGames;
	
	/// <summary>
	/// store the paper box bool
	/// </summary>
	bool useBoxPaper=false;
	
	/// <summary>
	/// store the stone box bool
	/// </summary>
	bool useBoxStone=false;

	/// <summary>
	/// Cached unlock flags filled by loadBoxHide. InputProcess_Ready, ShowTitleMenu and
	/// SetCharacter test these, not the option store.
	/// </summary>
	bool useBoxSteel=false;

	bool useBoxBalloon=false;

	bool useBoxMetal=false;
	
	/// <summary>
	/// store the help show or hide
	/// </summary>
	private bool m_isShowHelp=true;
	
	/// <summary>
	/// store the reference of me
	/// </summary>
	static private MxUIMgr s_instance=null;
	//--- Add End

	bool isQuit = false;
	/// <summary>
	/// Set when Escape opens the pause canvas during play, as isQuit is for the quit canvas in
	/// ready mode. While set, a second Escape does nothing and taps do not drop boxes, until
	/// YesButton or NoButton clears both flags.
	/// </summary>
	bool isPause = false;

	//Public GameObjects
	public GameObject BtnMusicOn, BtnMusicOff, Help, adDialogue, purchaseSuccesful, purchaseFail;

	/// <summary>
	/// Canvas-layer texts. The three coin texts are rewritten every frame by Update from the
	/// "Coins" preference.
	/// </summary>
	public Text currentScoreText, endScoreText, bestScoreText, mainMenuCoinText, gamePlayCoinText, shopCoinText;

	/// <summary>
	/// bestLine is placed by SetBestLine, slid by ReSetBestLine and hidden by SetBestLineUP or
	/// HidePlayMenu.
	/// </summary>
	public Transform textTitle, bestLine;

	/// <summary>
	/// Refreshed at the start of each Update. YesButton and NoButton branch on this cached value,
	/// so they see the mode of the latest frame.
	/// </summary>
	GameMode m_gameMode;

	/// <summary>
	/// Scratch vector reused by several methods to build positions. Its value carries no meaning
	/// from one call to the next.
	/// </summary>
	Vector3 m_vecMove;

	/// <summary>
	/// YesButton and NoButton disable these animators. Each dialog re-enables its animator and
	/// calls Rebind when it opens, so the animation restarts from its first frame.
	/// </summary>
	public Animator quit_animator, pause_animator, purchaseFailed_animator, purchaseSucceeded_animator;





	/// <summary>
	/// Returns null until Awake has run on an instance.
	/// </summary>
	public static MxUIMgr GetInstance()
	{
		return s_instance;
	}
	
	
	//--- Add Start
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		//---  Start
		s_instance=this;
		// The screenshot button is registered only if MxScreenshot already has an instance when
		// this Awake runs.
		if (MxScreenshot.GetInstance()) {
			MxScreenshot.GetInstance().SetScreenshotButton(buttonScreenShot);
		}
		//---  End
	}
	//--- Add End
	
	void Start()
	{
		// Syncs both music button pairs with the stored setting, then leaves only the main menu
		// canvas on.
		toggleBGM ();
		DisableAllCanvas ();
		mainMenuCanvas.enabled = true;
		// Invoke looks the method up by name, so renaming HidingHelp stops this five-second hide
		// without a compile error.
		Invoke ("HidingHelp",5f);
	}

	void HidingHelp()
	{
		// Help is the canvas-layer hint object, separate from the world-space help transform that
		// HideHelp and HidePlayMenu manage.
		Help.SetActive (false);
	}

	public void DisableAllCanvas()
	{
		// Turns every canvas off. Callers enable the one they want right after, so a new canvas
		// field has to be added here or it will stay visible across screens.
		mainMenuCanvas.enabled = false;
		pauseCanvas.enabled = false;
		quitCanvas.enabled = false;
		gameOverCanvas.enabled = false;
		facebookCanvas.enabled = false;
		gamePlayCanvas.enabled = false;
		shopCanvas.enabled = false;
	}

	/// <summary>
	/// Sets the high score.
	/// </summary>
	/// <param name="highScore">High score.</param>
	public void SetHighScore(int highScore)
	{
		// Writes the value into textGameOver, not into a best-score text.
		MxUtils.ChangeText(textGameOver, highScore.ToString());
	}

	/// <summary>
	/// Toggles the BG.
	/// </summary>
	void toggleBGM()
	{
		// GetOffBGM is true when music is off, so the first branch is the music-on state. Each
		// branch shows one button of the world-space pair and one of the canvas pair.
		if (!MxOptionMgr.GetInstance ().GetOffBGM ()) 
		{
			MxUtils.EndableObject(buttonBGMon, true);
			MxUtils.EndableObject(buttonBGMoff, false);
			BtnMusicOn.SetActive(true);
			BtnMusicOff.SetActive(false);

		} else 
		{
			MxUtils.EndableObject(buttonBGMon, false);
			MxUtils.EndableObject(buttonBGMoff,true);
			BtnMusicOn.SetActive(false);
			BtnMusicOff.SetActive(true);

		}
	}

	/// <summary>
	/// Loads the box hide.
	/// </summary>
	void loadBoxHide()
	{
		// Caches the unlock flags. The tap handlers read these cached values, so they reflect the
		// last call to ShowTitleMenu or SetCharacter, not later changes in the option store.
		useBoxPaper= MxOptionMgr.GetInstance().IsPaperBox ();
		useBoxStone= MxOptionMgr.GetInstance ().IsStoneBox ();
		useBoxSteel= MxOptionMgr.GetInstance ().IsSteelBox ();
		useBoxBalloon = MxOptionMgr.GetInstance ().IsBalloonBox ();
		useBoxMetal = MxOptionMgr.GetInstance ().IsBoxMetal ();
	}
	void ExitProcess()
	{
		// Uses GetKey, so the check passes on every frame the key is held.
		if (Input.GetKey (KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}
	
	void Update()
	{
		// Only GM_READY, GM_PLAY and GM_END get input handling. Any other mode skips to the ad
		// check and the coin refresh.
		m_gameMode= MxGameMgr.GetInstance().GetGameMode();
		if(m_gameMode==GameMode.GM_READY)
		{
			// The quit dialog opens only while the main menu canvas is showing and no quit dialog
			// is already open.
			if (Input.GetKeyDown(KeyCode.Escape) && !isQuit && mainMenuCanvas.enabled)
			{
				DisableAllCanvas();
				quitCanvas.enabled = true;
				quit_animator.enabled = true;
				quit_animator.Rebind();
				isQuit = true;
			}
			InputProcess_Ready();
		}else if(m_gameMode==GameMode.GM_PLAY)
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !isPause && gamePlayCanvas.enabled)
			{
				// The interstitial request comes before the pause canvas is shown.
				GoogleAdsManager.Instance.ShowInterstitial();
				DisableAllCanvas();
				pauseCanvas.enabled = true;
				pause_animator.enabled = true;
				pause_animator.Rebind();
				Debug.Log("Game Pause");
				isPause = true;
			}
			// In play and end modes the screenshot button is checked here first, before the mode's
			// own tap handler runs.
			InputProcessScreenShot();
			InputProcess_Play();
		}else if(m_gameMode==GameMode.GM_END)
		{
			InputProcessScreenShot();
			InputProcess_End();
		}
		// Once the flag is set, play restarts through TapButton, the score text is refreshed, and
		// the flag is cleared, so this runs once per watched video.
		if (UnityAdsManager.Instance.isVideoWatched) {
			
			TapButton ();

			currentScoreText.text = MxGameMgr.GetInstance().GetScore().ToString();
			UnityAdsManager.Instance.isVideoWatched = false;
		}

		// PlayerPrefs.GetInt returns 0 for a missing key, so the texts show 0 before any coins are
		// stored. Concatenating with "" converts the int to a string.
		mainMenuCoinText.text = "" + PlayerPrefs.GetInt ("Coins");
		gamePlayCoinText.text = "" + PlayerPrefs.GetInt ("Coins");
		shopCoinText.text = "" + PlayerPrefs.GetInt ("Coins");
	}
	
	void InputProcess_Play()
	{
		// No box drops while MxGameMgr reports a screenshot in progress.
		if(MxGameMgr.GetInstance().IsScreenshot()==true)
		{
			return; 
		}

		if (Input.GetButtonDown("Fire1"))
		{
			// Turns the screen point into a world ray and takes the first 2D collider along it.
			// Physics2D.Raycast returns a hit that tests false when nothing is struck.
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit=Physics2D.Raycast(ray.origin,ray.direction);

			if(hit)
			{
				// Taps on a "BLOCK"-tagged object, on "Land" or on empty space drop a box. A tap
				// on the screenshot button captures instead, and any other collider is ignored.
				if(hit.transform.CompareTag("BLOCK") || hit.transform.name == "Land")
				{
					HideHelp ();
					if(!isPause)
						MxGameMgr.GetInstance().DropBox();
				}else if(hit.transform==buttonScreenShot)
				{
					MxGameMgr.GetInstance().ZoomOutAndCapture();
				}
			}
			else
			{
				// A tap that hits no collider counts as a drop tap too, so most of the screen acts
				// as the drop area.
				HideHelp ();
				if(!isPause)
					MxGameMgr.GetInstance().DropBox();
			}
		}
	}
	
	void InputProcess_Ready()
	{
		if (Input.GetButtonDown("Fire1")) 
		{
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit=Physics2D.Raycast(ray.origin,ray.direction);

			if(hit) 
			{
				// The wood box is always selectable. Each other box needs its cached unlock flag.
				// A selection sends the box type with the button's world position, then switches
				// to GM_PLAY.
				if(hit.transform==buttonBoxWood)
				{
					MxGameMgr.GetInstance().SetBoxType(BoxType.BT_WOOD,buttonBoxWood.position);
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}else if(useBoxStone && hit.transform==buttonBoxStone)
				{
					MxGameMgr.GetInstance().SetBoxType(BoxType.BT_STONE,buttonBoxStone.position);
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}
				else if(useBoxPaper && hit.transform==buttonBoxPaper)
				{
					MxGameMgr.GetInstance().SetBoxType(BoxType.BT_PAPER,buttonBoxPaper.position);
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}
				else if(useBoxSteel && hit.transform==buttonBoxSteel)
				{
					MxGameMgr.GetInstance().SetBoxType(BoxType.BT_STEEL,buttonBoxSteel.position);
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}
				else if(useBoxBalloon && hit.transform==buttonBoxBalloon)
				{
					MxGameMgr.GetInstance().SetBoxType(BoxType.BT_BALLOON,buttonBoxBalloon.position);
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}
				else if(hit.transform==buttonRate)
				{
					// If the stone box is still locked, OpenStoneBox is scheduled two seconds
					// after the link opens.
					string url = "TODO: your app in app store url here.";
					Application.OpenURL(url);
					if(!MxOptionMgr.GetInstance().IsStoneBox())
					{
						Invoke("OpenStoneBox",2f);
					}
				}
				else if(hit.transform==buttonLike)
				{
					string url = "TODO: your app in facebook url here.";
					Application.OpenURL(url);
					if(!MxOptionMgr.GetInstance().IsBalloonBox())
					{
						Invoke("OpenBalloonBox",2f);
					}
				}
				else if(hit.transform==buttonMoreGames) 
				{
					More();
				}
				else if(hit.transform==buttonBGMon) 
				{
					// These taps change only the world-space pair and the sound manager. The
					// canvas pair is resynced by toggleBGM on the next ShowTitleMenu.
					MxUtils.EndableObject(buttonBGMoff,true);
					MxUtils.EndableObject(buttonBGMon,false);
					MxSoundMgr.GetInstance().OffBGM(true);
				}
				else if(hit.transform==buttonBGMoff) 
				{
					MxUtils.EndableObject(buttonBGMoff,false);
					MxUtils.EndableObject(buttonBGMon,true);
					MxSoundMgr.GetInstance().OffBGM(false);
				}
				else if(hit.transform==buttonVibOn) 
				{
					MxUtils.EndableObject(buttonVibOff,true);
					MxUtils.EndableObject(buttonVibOn,false);
					MxOptionMgr.GetInstance().OffVibrate(true);
				}
				else if(hit.transform==buttonVibOff) 
				{
					MxUtils.EndableObject(buttonVibOff,false);
					MxUtils.EndableObject(buttonVibOn,true);
					MxOptionMgr.GetInstance().OffVibrate(false);
					// The device vibrates once right after vibration is switched back on.
					Handheld.Vibrate();
				}
			}
			
		}

	}

	/// <summary>
	/// Persists the unlock, then sets GM_READY again. The cached useBoxStone changes only when
	/// loadBoxHide next runs.
	/// </summary>
	void OpenStoneBox()
	{
		MxOptionMgr.GetInstance ().SetStoneBox (true);
		MxGameMgr.GetInstance ().SetGameMode (GameMode.GM_READY);
	}
	void OpenBalloonBox()
	{
		MxOptionMgr.GetInstance ().SetBalloonBox (true);
		MxGameMgr.GetInstance ().SetGameMode (GameMode.GM_READY);
	}
	/// <summary>
	/// Retry goes straight to GM_PLAY and title goes to GM_READY. Leaderboard and share stay in the
	/// end mode.
	/// </summary>
	void InputProcess_End()
	{
		if (Input.GetButtonDown("Fire1")) 
		{
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit=Physics2D.Raycast(ray.origin,ray.direction);
			if(hit) 
			{

				if(hit.transform==buttonRetry)
				{
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
				}else if(hit.transform==buttonTitle)
				{
					MxGameMgr.GetInstance().SetGameMode(GameMode.GM_READY);
				}
				else if(hit.transform==buttonLeaderboard) 
				{					
					Leaderboard();
				}
				else if(hit.transform==buttonShareURL) 
				{
					Share();
				}

			}
		}
	}
	
	/// <summary>
	/// Shared by play and end modes. It captures only when the tap lands on buttonScreenShot
	/// itself.
	/// </summary>
	void InputProcessScreenShot()
	{
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit=Physics2D.Raycast(ray.origin,ray.direction);
			
			if(hit)
			{
				if(hit.transform==buttonScreenShot)
				{
					MxGameMgr.GetInstance().ZoomOutAndCapture();
				}

			}
		}
	}

	//--- Add Start
	/// <summary>
	/// Hides the title menu.
	/// </summary>
	public void HideTitleMenu(bool isAll)
	{
		// With isAll true, the wood button, start text, slider and title are hidden as well.
		// ShowReadyFirst passes false to keep them.
		if(isAll)
		{
			MxUtils.EndableObject(buttonBoxWood,false);
			MxUtils.EndableObject(textStart,false);
			MxUtils.EndableObject(slider,false);
			MxUtils.EndableObject(textTitle,false);
		}
		
		MxUtils.EndableObject(buttonRate,false);
		MxUtils.EndableObject(buttonMoreGames,false);
		MxUtils.EndableObject(buttonLike,false);
		MxUtils.EndableObject(buttonBoxStone,false);
		MxUtils.EndableObject(buttonBoxPaper,false);
		MxUtils.EndableObject(buttonBoxSteel,false);
		MxUtils.EndableObject(buttonBoxBalloon,false);
		MxUtils.EndableObject(buttonBoxMetal,false);
		MxUtils.EndableObject(hiderBoxPaper,false);
		MxUtils.EndableObject(hiderBoxStone,false);
		MxUtils.EndableObject(hiderBoxSteel,false);
		MxUtils.EndableObject(hiderBoxBalloon,false);
		MxUtils.EndableObject(hiderBoxMetal,false);
		MxUtils.EndableObject(buttonBGMon,false);
		MxUtils.EndableObject(buttonBGMoff,false);
		MxUtils.EndableObject(buttonVibOn,false);
		MxUtils.EndableObject(buttonVibOff,false);
	}
	
	/// <summary>
	/// Shows the title menu.
	/// </summary>
	public void ShowTitleMenu()
	{
		// Reloads the unlock flags so that each locked box gets its cover and each unlocked box
		// loses it. The wood box has no cover.
		loadBoxHide();
		if(useBoxPaper)
		{
			MxUtils.EndableObject(hiderBoxPaper,false);
		}else
		{ 
			MxUtils.EndableObject(hiderBoxPaper,true);
		}

		if(useBoxMetal)
		{
			MxUtils.EndableObject(hiderBoxMetal,false);
		}else
		{
			MxUtils.EndableObject(hiderBoxMetal,true);
		}
		if(useBoxStone)
		{
			MxUtils.EndableObject(hiderBoxStone,false);
		}else
		{
			MxUtils.EndableObject(hiderBoxStone,true);
		}
		if(useBoxSteel)
		{
			MxUtils.EndableObject(hiderBoxSteel,false);
		}else
		{
			MxUtils.EndableObject(hiderBoxSteel,true);
		}
		if(useBoxBalloon)
		{
			MxUtils.EndableObject(hiderBoxBalloon,false);
		}else
		{
			MxUtils.EndableObject(hiderBoxBalloon,true);
		}

		// Resyncs both music button pairs with the stored setting.
		toggleBGM ();
	}

	/// <summary>
	/// Shows the end menu.
	/// </summary>
	public void ShowEndMenu()
	{

		MxUtils.EndableObject(GameOver,true);
		// Retry appears only from a play count of 2 upward. With a count of 1, only title,
		// leaderboard and share show.
		if (MxOptionMgr.GetInstance ().GetPlayCount () > 1) 
		{
			MxUtils.EndableObject (buttonRetry, true);
		} else 
		{
			MxUtils.EndableObject (buttonRetry, false);
		}
		MxUtils.EndableObject(buttonTitle,true);
		MxUtils.EndableObject(buttonLeaderboard,true);
		MxUtils.EndableObject(buttonShareURL,true);
	}
	
	/// <summary>
	/// Hides the end menu.
	/// </summary>
	public void HideEndMenu()
	{

		MxUtils.EndableObject(GameOver,false);
		MxUtils.EndableObject(buttonRetry,false);
		MxUtils.EndableObject(buttonTitle,false);
		MxUtils.EndableObject(buttonLeaderboard,false);
		MxUtils.EndableObject(buttonShareURL,false);      
		
	}
	
	/// <summary>
	/// Shows the play menu.
	/// </summary>
	public void ShowPlayMenu()
	{
		MxUtils.EndableObject(textScore,true);
		MxUtils.EndableObject(bestLine,true);
		MxUtils.EndableObject(buttonScreenShot,true);
		MxUtils.EndableObject(help,true);
		//--- Add Start
		m_isShowHelp=true;
		//--- Add End
	}
	
	/// <summary>
	/// Hides the play menu.
	/// </summary>
	public void HidePlayMenu()
	{
		MxUtils.EndableObject(textScore,false);
		MxUtils.EndableObject(bestLine,false);
		MxUtils.EndableObject(buttonScreenShot,false);
		MxUtils.EndableObject(help,false);
		// Clears the help flag so that HideHelp has nothing left to hide until ShowPlayMenu sets
		// it again.
		m_isShowHelp=false;
	}
	
	/// <summary>
	/// Shows the screen shot.
	/// </summary>
	public void ShowScreenShot()
	{
		MxUtils.EndableObject(buttonScreenShot,true);
	}
	
	/// <summary>
	/// Hides the screen shot.
	/// </summary>
	public void HideScreenShot()
	{
		MxUtils.EndableObject(buttonScreenShot,false);
	}
	
	
	
	/// <summary>
	/// Shows the best line.
	/// </summary>
	public void ShowBestLine()
	{
		MxUtils.EndableObject(bestLine,true);
	}
	
	/// <summary>
	/// Hides the best line.
	/// </summary>
	public void HideBestLine()
	{
		MxUtils.EndableObject(bestLine,false);
	}
	
	
	/// <summary>
	/// Hides the help.
	/// </summary>
	public void HideHelp()
	{
		// Disables help only the first time after ShowPlayMenu, so the many drop taps that follow
		// do not touch it again.
		if(m_isShowHelp)
		{
			MxUtils.EndableObject(help,false);
			m_isShowHelp=false;
		}
	}

	/// <summary>
	/// Shows the ready first.
	/// </summary>
	public void ShowReadyFirst()
	{
		MxSoundMgr.GetInstance().PlayBGM();
		// Shifts the box selector to x 2, y 0 and keeps its z. The order of the next calls
		// matters: ShowTitleMenu refreshes the covers and music buttons, then HideTitleMenu(false)
		// hides everything except the wood button, start text, slider and title.
		m_vecMove.Set(2f,0f,selectBoxes.transform.position.z);
		selectBoxes.transform.position=m_vecMove;
		ShowTitleMenu();
		HideTitleMenu(false);
		HidePlayMenu();
		HideEndMenu();
	}
	
	private MxSldier GetSliderScript()
	{
		// GetComponent runs on each call and returns null if the slider has no MxSldier.
		return	slider.GetComponent<MxSldier>();
	}

	/// <summary>
	/// Shows the ready.
	/// </summary>
	public void ShowReady()
	{
		MxSoundMgr.GetInstance().PlayBGM();
		
		// Unlike ShowReadyFirst, this also sets z to 0 and puts the selector at the origin.
		m_vecMove.Set(0f,0f,0f);
		selectBoxes.transform.position=m_vecMove;
		
		// Once the play count reaches MxGameMgr.OPEN_COUNT_STEELBOX, the slider thumb is set to
		// -2.
		if(MxOptionMgr.GetInstance().GetPlayCount()>=MxGameMgr.OPEN_COUNT_STEELBOX) 
		{
			GetSliderScript().SetThumbPosition(-2f);
		}
		
		ShowTitleMenu();
		HidePlayMenu();
		HideEndMenu();
	}
	
	
	/// <summary>
	/// Shows the play.
	/// </summary>
	public void ShowPlay()
	{
		MxSoundMgr.GetInstance().PlayBGM();
		
		// The score text is placed by SetScorePosition before ShowPlayMenu enables it.
		HideTitleMenu(true);
		HideEndMenu();
		
		SetScorePosition();
		ShowPlayMenu();
		
		
	}
	
	
	/// <summary>
	/// Shows the end.
	/// </summary>
	public void ShowEnd()
	{
		// The coroutine is started by name, so the end screen appears one second after this call.
		StartCoroutine ("WaitForAWhile");
	}
	private IEnumerator WaitForAWhile()
	{
		yield return new WaitForSeconds (1f);

		MxSoundMgr.GetInstance().PlayBGM();
		
		HideTitleMenu(true);
		HidePlayMenu();
		ShowEndMenu();
		int score = MxGameMgr.GetInstance().GetScore();
		int bestScore = MxGameMgr.GetInstance().GetBestScore();
		// A score equal to the best also counts as a record. With a score of 7 and a best of 7,
		// the label reads "NEW RECORD!!!". Both branches fill the same texts and send the best
		// score to Facebook and the leaderboard.
		if(score >= bestScore)
		{
			MxUtils.ChangeText(textGameOverBest, "NEW RECORD!!!");
			Debug.Log ("New Best Score: " + bestScore);
			bestScoreText.text = bestScore.ToString();
			endScoreText.text = score.ToString();
			FBManager.Instance.SetScore (bestScore);
			LeaderboardManager.Instance.SetScore(bestScore);
		}else 
		{
			// This branch labels the best score from MxOptionMgr, while the canvas texts use
			// MxGameMgr's value.
			string strBest="BEST : "+MxOptionMgr.GetInstance().GetBestScore();
			MxUtils.ChangeText(textGameOverBest, strBest);
			Debug.Log ("Current Score: " + score);
			Debug.Log ("Best Score: " + bestScore);
			bestScoreText.text = bestScore.ToString();
			endScoreText.text = score.ToString();
			FBManager.Instance.SetScore (bestScore);
			LeaderboardManager.Instance.SetScore(bestScore);
		}
		// The canvas swap comes after the world-space end menu is shown, so both layers change
		// together.
		DisableAllCanvas();
		gameOverCanvas.enabled = true;
	}
	//--- Add End
	
	
	/// <summary>
	/// Sets the score.
	/// </summary>
	/// <param name="score">Score.</param>
	public void SetScore(int score)
	{
		// Updates the canvas score and the world-space score, then checks the best line.
		currentScoreText.text = score.ToString ();
		MxUtils.ChangeText(textScore, score.ToString());
		SetBestLineUP(score);
	}
	
	/// <summary>
	/// Sets the best line U.
	/// </summary>
	/// <param name="score">Score.</param>
	public void SetBestLineUP(int score)
	{
		int bestScore=MxGameMgr.GetInstance().GetBestScore();
		
		// Only scores of 4 or more matter. Beating the best relabels the line "NEW RECORD!!!".
		// Otherwise, with a best of exactly 4, the line is hidden. For example, with a best of 4,
		// a score of 4 hides the line and a score of 5 shows the record label.
		if(score>=4)
		{
			if(score >bestScore)
			{
				MxUtils.ChangeText(textBest,"NEW RECORD!!!");
			}else if(bestScore==4)
			{
				MxUtils.EndableObject(bestLine,false);
			}
		}
	}
	/// <summary>
	/// Sets the best line.
	/// </summary>
	/// <param name="bestScore">Best score.</param>
	public void SetBestLine(int bestScore)
	{
		// Each score step is 1.6 world units. With a best of 5, fy = 1.6 * 5 - 4.45 = 3.55; with a
		// best of 10, fy = 11.55. Below 5, the line sits where a best of 4 would put it (1.95) with a
		// "stack to here" label.
		if(bestScore>=5)
		{
			MxUtils.EndableObject(bestLine,true);
			float fy=1.6f*(bestScore)-4.45f;
			m_vecMove.Set (bestLine.transform.position.x,fy,bestLine.transform.position.z);
			bestLine.transform.position =m_vecMove;
			MxUtils.ChangeText(textBest,"BEST : "+bestScore.ToString());
		}else
		{
			MxUtils.EndableObject(bestLine,true);
			float fy=1.6f*4-4.45f;
			m_vecMove.Set (bestLine.transform.position.x,fy,bestLine.transform.position.z);
			bestLine.transform.position =m_vecMove;
			MxUtils.ChangeText(textBest,"STACK TO HERE");
		}
	}
	
	/// <summary>
	/// Res the best line.
	/// </summary>
	/// <param name="score">Score.</param>
	/// <param name="lastBoxY">Last box y.</param>
	public void ReSetBestLine(int score,float lastBoxY)
	{
		int bestScore=MxGameMgr.GetInstance().GetBestScore();
		
		// Stops moving the line once the score reaches the best.
		if(score>=bestScore)
		{
			return; 
		}
		
		if(bestScore>=5)
		{
			// Places the line one 1.6-unit step per missing point above the last box. With
			// lastBoxY 2.0, a best of 8 and a score of 5, toY = 2.0 + 1.6 × 3 = 6.8. The 20 is
			// passed to MxUtils.MoveTo as is.
			float toY=lastBoxY+(1.6f*(bestScore-score));
			StartCoroutine(MxUtils.MoveTo(this.bestLine,new Vector3(bestLine.transform.position.x,toY,bestLine.transform.position.z),20));
		}
	}
	
	
	/// <summary>
	/// Sets the score position.
	/// </summary>
	public void SetScorePosition() 
	{
		// Puts the score text at the horizontal centre, 85% up the screen, one unit in front of
		// the camera. It is scaled by orthographicSize / 5, which gives 2 for a size of 10.
		m_vecMove=Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2,Screen.height*0.85f,1));
		textScore.position=m_vecMove;
		
		
		MxUtils.ScaleTo(textScore,Camera.main.orthographicSize/5);
		
		// Puts the screenshot button 10% from the left and 5% from the bottom, scaled by
		// orthographicSize / 7.86.
		m_vecMove=Camera.main.ScreenToWorldPoint(new Vector3(Screen.width*0.1f,Screen.height*0.05f,1));
		buttonScreenShot.position=m_vecMove;
		MxUtils.ScaleTo(buttonScreenShot,Camera.main.orthographicSize/7.86f);
	}
	
	
	//=========================================================================================
	// To Add Button Functionality
	//=========================================================================================

	public void TapButton ()
	{
		// Starts a new round from the canvas UI: a fade, the gameplay canvas, then SetCharacter
		// picks the box and enters GM_PLAY.
		Debug.Log ("Tap Button Pressed");
		print ("Character: " + PlayerPrefs.GetInt("Character"));

		FadeManager.Instance.NewScene ();
		DisableAllCanvas ();
		gamePlayCanvas.enabled = true;
		SetCharacter ();
	}
	
	public void SetCharacter ()
	{
		loadBoxHide ();
		// The "Character" preference maps 1 to wood, 2 to stone, 3 to paper, 4 to steel and 5 to
		// balloon. Choices 2 to 5 also need their cached unlock flag. An unset key (0), an unknown
		// value or a locked choice falls through to wood.
		if (PlayerPrefs.GetInt ("Character") == 1)
		{
			
			//Character 1
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_WOOD,buttonBoxWood.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		} else if ((PlayerPrefs.GetInt ("Character") == 2) && useBoxStone) {
			//Stone Character
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_STONE,buttonBoxStone.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		} else if ((PlayerPrefs.GetInt ("Character") == 3) && useBoxPaper) {
			//Paper Character
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_PAPER,buttonBoxPaper.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		} else if ((PlayerPrefs.GetInt("Character") == 4) && useBoxSteel) {
			//Steel Character
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_STEEL,buttonBoxSteel.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		} else if ((PlayerPrefs.GetInt ("Character") == 5) && useBoxBalloon) {
				
			//Balloon Character
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_BALLOON,buttonBoxBalloon.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		} else {
			MxGameMgr.GetInstance().SetBoxType(BoxType.BT_WOOD,buttonBoxWood.position);
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_PLAY);
		}
	}

	/// <summary>
	/// Yes button function
	/// </summary>
	public void YesButton()
	{
		// Confirms the open dialog. In play mode it restores Time.timeScale to 1 and returns to
		// the main menu in GM_READY. In ready mode it quits the application.
		isPause = false;
		isQuit = false;
		quit_animator.enabled = false;
		pause_animator.enabled = false;
		if (m_gameMode == GameMode.GM_PLAY)
		{
			Time.timeScale = 1;
			DisableAllCanvas();
			mainMenuCanvas.enabled = true;
			MxGameMgr.GetInstance().SetGameMode(GameMode.GM_READY);
		}else if (m_gameMode == GameMode.GM_READY)
		{
			Application.Quit();
		}
	}

	public void Yes()
	{      
		// Hides the ad prompt and requests a rewarded video. Update restarts play once
		// UnityAdsManager sets isVideoWatched.
		adDialogue.SetActive (false);
		UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
	}

	public void No()
	{
		adDialogue.SetActive (false);
		// Declining the ad moves straight to GM_END.
		MxGameMgr.GetInstance ().SetGameMode (GameMode.GM_END);
	}

	/// <summary>
	/// No button function
	/// </summary>
	public void NoButton()
	{
		// Dismisses the open dialog and brings back the canvas for the current mode: gameplay in
		// GM_PLAY, main menu in GM_READY.
		isPause = false;
		isQuit = false;
		quit_animator.enabled = false;
		pause_animator.enabled = false;
		if (m_gameMode == GameMode.GM_PLAY)
		{
			Time.timeScale = 1;
			DisableAllCanvas();
			gamePlayCanvas.enabled = true;
		}else if (m_gameMode == GameMode.GM_READY)
		{
			DisableAllCanvas();
			mainMenuCanvas.enabled = true;
		}
	}

	public void RestartButton()
	{
		// Returns to the main menu canvas and sets GM_READY.
		DisableAllCanvas ();
		mainMenuCanvas.enabled = true;
		MxGameMgr.GetInstance().SetGameMode(GameMode.GM_READY);
	}

	public void FacebookButton()
	{
		DisableAllCanvas();
		facebookCanvas.enabled = true;
		// Opens the Facebook canvas and asks FBManager for scores.
		FBManager.Instance.QueryScore ();
	}

	public void ShopButton()
	{
		// The interstitial request comes before the shop canvas opens.
		GoogleAdsManager.Instance.ShowInterstitial();
		DisableAllCanvas();
		shopCanvas.enabled = true;
	}

	public void MusicOnButton()
	{
		// Changes only the canvas pair. The world-space pair is resynced by toggleBGM.
		BtnMusicOff.SetActive(true);
		BtnMusicOn.SetActive(false);
		MxSoundMgr.GetInstance().OffBGM(true);
	}
	public void MusicOffButton()
	{
		BtnMusicOff.SetActive(false);
		BtnMusicOn.SetActive(true);
		MxSoundMgr.GetInstance().OffBGM(false);
	}

	public void VibrateOnButton()
	{
		// Passes true to OffVibrate. The world-space vibration buttons are not updated here.
		MxOptionMgr.GetInstance().OffVibrate(true);
	}
	public void VibrateOffButton()
	{
		MxOptionMgr.GetInstance().OffVibrate(false);
	}

	public void BackButton()
	{
		DisableAllCanvas();
		mainMenuCanvas.enabled = true;
			
	}

	public void More()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Melnoro+Games");
	}

	public void Rate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.sg.tower.stack.drop.buildingblocks");
	}


	public void Share()
	{
		// Shares a title and link through SocialNetworks.
		SocialNetworks.ShareURL ("TOWER STACK : Drop Building","https://play.google.com/store/apps/details?id=com.sg.tower.stack.drop.buildingblocks");
	}

	public void FBLogout()
	{
		FBManager.Instance.FBLogOut ();
		DisableAllCanvas ();
		mainMenuCanvas.enabled = true;
	}

	public void Leaderboard()
	{
		LeaderboardManager.Instance.OnShowLeaderBoard ();
	}

	/// <summary>
	/// Index i covers character i + 2. A purchase hides lockImages[i] and stores 1 under
	/// "LockImage" + i.
	/// </summary>
	public GameObject[] lockImages = new GameObject[4];
	public void CharacterButton1()
	{
		// Character 1 has no lock and no cost.
		PlayerPrefs.SetInt ("Character", 1);
		DisableAllCanvas ();
		mainMenuCanvas.enabled = true;
	}

	public void CharacterButton2()
	{
		// purchaseFail is activated on every call. In the locked branch, DestroyAfterTime hides it
		// again after 2.5 s. A purchase needs at least 50 coins: for example, 60 coins leave 10,
		// the lock flag is set, stone becomes the character and the stone box is unlocked.
		purchaseFail.SetActive (true);
		if (PlayerPrefs.GetInt ("LockImage" + 0) == 0)
		{
			if (PlayerPrefs.GetInt ("Coins") >= 50)
			{
				purchaseSucceeded_animator.enabled = true;
				purchaseSucceeded_animator.Rebind();
				StartCoroutine (DestroyAfterTime (purchaseSuccesful));
				PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") - 50);
				PlayerPrefs.SetInt ("LockImage" + 0, 1);
				PlayerPrefs.SetInt ("Character", 2);
				MxOptionMgr.GetInstance().SetStoneBox (true);
				lockImages [0].SetActive (false);
			} 
			purchaseFailed_animator.enabled = true;
			purchaseFailed_animator.Rebind();
			StartCoroutine (DestroyAfterTime (purchaseFail));
		}
		else
		{
			// An owned character is reselected at no cost, and the main menu canvas is shown.
			PlayerPrefs.SetInt ("Character", 2);
			MxOptionMgr.GetInstance().SetStoneBox (true);
			DisableAllCanvas ();
			mainMenuCanvas.enabled = true;
		}
	}

	public void CharacterButton3()
	{
		purchaseFail.SetActive (true);
		// Same flow as CharacterButton2, with lock index 1, a cost of 75 coins, character 3 and
		// the paper box.
		if (PlayerPrefs.GetInt ("LockImage" + 1) == 0) 
		{
			if (PlayerPrefs.GetInt ("Coins") >= 75) 
			{
				purchaseSucceeded_animator.enabled = true;
				purchaseSucceeded_animator.Rebind();
				StartCoroutine (DestroyAfterTime (purchaseSuccesful));
				PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") - 75);
				PlayerPrefs.SetInt ("Character", 3);
				MxOptionMgr.GetInstance ().SetPaperBox (true);
				PlayerPrefs.SetInt ("LockImage" + 1, 1);
				lockImages [1].SetActive (false);
			} 

			purchaseFailed_animator.enabled = true;
			purchaseFailed_animator.Rebind();

			StartCoroutine (DestroyAfterTime (purchaseFail));
		}
		else
		{
			PlayerPrefs.SetInt ("Character", 3);
			MxOptionMgr.GetInstance().SetPaperBox (true);
			DisableAllCanvas ();
			mainMenuCanvas.enabled = true;
		}
			
	}

	public void CharacterButton4()
	{
		purchaseFail.SetActive (true);
		// Same flow, with lock index 2, a cost of 100 coins, character 4 and the steel box.
		if (PlayerPrefs.GetInt ("LockImage" + 2) == 0) 
		{
			if (PlayerPrefs.GetInt ("Coins") >= 100) 
			{
				purchaseSucceeded_animator.enabled = true;
				purchaseSucceeded_animator.Rebind();
				StartCoroutine (DestroyAfterTime (purchaseSuccesful));
				PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") - 100);
				PlayerPrefs.SetInt ("Character", 4);
				MxOptionMgr.GetInstance ().SetSteelBox (true);
				PlayerPrefs.SetInt ("LockImage" + 2, 1);
				lockImages [2].SetActive (false);
			} 
			purchaseFailed_animator.enabled = true;
			purchaseFailed_animator.Rebind();
			StartCoroutine (DestroyAfterTime (purchaseFail));
		}
		else
		{
			PlayerPrefs.SetInt ("Character", 4);
			MxOptionMgr.GetInstance().SetSteelBox (true);
			DisableAllCanvas ();
			mainMenuCanvas.enabled = true;
		}
	}
		
	public void CharacterButton5()
	{
		purchaseFail.SetActive (true);
		// Same flow, with lock index 3, a cost of 125 coins, character 5 and the balloon box.
		if (PlayerPrefs.GetInt ("LockImage" + 3) == 0) 
		{
			if (PlayerPrefs.GetInt ("Coins") >= 125) 
			{
				purchaseSucceeded_animator.enabled = true;
				purchaseSucceeded_animator.Rebind();
				StartCoroutine (DestroyAfterTime (purchaseSuccesful));
				PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") - 125);
				PlayerPrefs.SetInt ("Character", 5);
				MxOptionMgr.GetInstance ().SetBalloonBox (true);
				PlayerPrefs.SetInt ("LockImage" + 3, 1);
				lockImages [3].SetActive (false);
			} 
			purchaseFailed_animator.enabled = true;
			purchaseFailed_animator.Rebind();
			StartCoroutine (DestroyAfterTime (purchaseFail));
		}
		else
		{
			PlayerPrefs.SetInt ("Character", 5);
			MxOptionMgr.GetInstance().SetBalloonBox (true);
			DisableAllCanvas ();
			mainMenuCanvas.enabled = true;
		}
	}

	/// <summary>
	/// Deactivates the object after 2.5 s rather than destroying it, so the purchase panels can be
	/// shown again later.
	/// </summary>
	IEnumerator DestroyAfterTime (GameObject go)
	{
		yield return new WaitForSeconds(2.5f);
		go.SetActive(false);
	}
}
