/*
 * Runs one box-stacking round. Each new box is instantiated at a spawn point, swung left and right
 * by a coroutine until DropBox hands it to physics, and then polled each frame in play mode until
 * it comes to rest or falls below the camera. When a box rests, the score rises, deep boxes are
 * frozen, the camera follows the highest box and the next box is made. When a box falls,
 * SetGameMode(GM_END) saves the play count and best score and zooms out over the stack. SetBoxType
 * must run before the first MakeBox, because only SetBoxType assigns the prefab that MakeBox
 * instantiates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public enum GameMode
{
	GM_READY,		// 게임 준비 중
	GM_PLAY,		// 게임 중
	GM_END,			// 게임 오버
	GM_PAUSE		// 일시 정지
};

public class MxGameMgr : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so GetInstance returns null until this component has awoken.
	/// </summary>
	static MxGameMgr s_instance = null;

	public static int OPEN_COUNT_STEELBOX = 10;
	public static int OPEN_PAPERBOX = 20;
	public static int OPEN_STEELBOX = 30;

	/// <summary>
	/// Kinematic freezes boxes lying more than STOP_BOX_HEIGHT below the newest box. That distance
	/// grows by STOP_BOX_LEVEL per point above half the best score, capped at STOP_BOX_HEIGHT_MAX.
	/// </summary>
	public static float STOP_BOX_HEIGHT = 10.0f;
	public static float STOP_BOX_HEIGHT_MAX = 20.0f;
	public static float STOP_BOX_LEVEL = 0.2f;
	/// <summary>
	/// The round ends once the newest box is more than this far below the camera's y.
	/// </summary>
	public static float CHECK_GAMEOVER_DISTANCE = 10.0f;
	public static float SWING_SPEED_START = 5.0f;
	public static float SWING_SPEED_END = 10.0f;
	public static float STOP_TIMER = 5.0f;
	/// <summary>
	/// The land's mass is set to the current prefab's mass times this, so a prefab of mass 2 gives
	/// land mass 0.4.
	/// </summary>
	public static float LAND_MASS = 0.2f;
	/// <summary>
	/// Zoom is ZOOM_MIN plus ZOOM_PER per unit of height, capped at ZOOM_MAX, so the cap is reached
	/// at height 22.5.
	/// </summary>
	public static float ZOOM_MIN = 5.5f;
	public static float ZOOM_MAX = 10.0f;
	public static float ZOOM_PER = 0.2f;

	/// <summary>
	/// Holds every box made this round; ClearStage destroys and empties it. It can hold an already
	/// destroyed box after the round ends, which is why the loops test each entry before using it.
	/// </summary>
	ArrayList arrBox = new ArrayList();
	/// <summary>
	/// +1 moves the swinging box right, -1 moves it left.
	/// </summary>
	int m_swingDir = 1;
	float m_swingSpeedUnit = 1.0f;
	Vector3 m_vecCenter = new Vector3();


	public GameObject srcBoxWood;
	public GameObject srcBoxPaper;
	public GameObject srcBoxStone;
	public GameObject srcBoxSteel;
	public GameObject srcBoxBalloon;
	public GameObject srcWaterDrop;
	public GameObject land;
	public Transform line;
	GameObject srcBox = null;
	GameObject lastBox = null;
	/// <summary>
	/// Highest settled box found so far; used as the camera target and as the base for the next
	/// spawn.
	/// </summary>
	GameObject curHighBox = null;
	public bool m_isDropping = false;
	float m_boxDropY = 0.0f;
	int m_count = 0;
	int m_bestScore = 0;
	/// <summary>
	/// The land's start position, read on the first ClearStage and restored on later ones. A y of
	/// exactly 0 counts as "not read yet".
	/// </summary>
	Vector3 m_vecLand = new Vector3();

	float m_timerCreate = 0.0f;
	float m_timerTotal = 0.0f;

	float m_swingSpeed = 0.0f;

	GameMode m_gameMode = GameMode.GM_READY;
	Vector3 m_vecCreate = new Vector3();
	/// <summary>
	/// Last y sampled from the dropping box, compared every half second by IsStopBox.
	/// </summary>
	float m_oldY = 0.0f;

	BoxType m_boxType = BoxType.BT_WOOD;
	/// <summary>
	/// Spawn point for the next box, set by SetBoxType, by MakeBox from the highest box, and at
	/// round end from the fallen box's x at y 0.
	/// </summary>
	Vector3 m_vecCreateBox = new Vector3();
	Vector3 m_vecSwing = new Vector3();

	/// <summary>
	/// True while the capture coroutine runs; SwingBox holds the box still during that time.
	/// </summary>
	bool m_isScreenshot = false;
	Coroutine m_captureCo = null;
	bool m_isSkillLine = false;

	public static MxGameMgr GetInstance()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		Application.targetFrameRate = 60;
	}

	// Use this for initialization
	void Start ()
	{
		MxCamera.instance.ZoomCamera(ZOOM_MIN, true, 10.0f);
		SetGameMode(GameMode.GM_READY);
	}

	void OnApplicationQuit()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only play mode does per-frame work, and a settled box is handled before the fall check
		// runs.
		if (m_gameMode == GameMode.GM_READY) {
		} else if (m_gameMode == GameMode.GM_PLAY) {
			GameProcess();
			CheckGameOver();
		} else if (m_gameMode == GameMode.GM_END) {
		}
	}
	
	public int GetScore()
	{
		return m_count;
	}

	public int GetBestScore()
	{
		return MxOptionMgr.GetInstance().GetBestScore();
	}

	public GameMode GetGameMode()
	{
		return m_gameMode;
	}

	public void MakeWaterDrop(Vector3 vec)
	{
		m_vecCreate.Set(vec.x, vec.y - 0.5f, vec.z);
		GameObject waterDrop = Instantiate(srcWaterDrop, m_vecCreate, transform.rotation) as GameObject;
		// Random.Range with int arguments excludes the upper bound, so the sideways push lies in
		// -100..99 and the upward push is always 100.
		int force = Random.Range(-100, 100);
		waterDrop.GetComponent<Rigidbody2D>().AddForce(new Vector2(force, 100.0f));
	}

	void FlyBox()
	{
		bool active = false;
		// Works only in ready mode. Force is mass times 500, so every box gets the same upward
		// acceleration. The land is pushed only if at least one live box was thrown.
		if (m_gameMode == GameMode.GM_READY) {
			for (int i = 0; i < arrBox.Count; i++) {
				GameObject box = (GameObject)arrBox[i];
				if (box) {
					box.GetComponent<Rigidbody2D>().isKinematic = false;
					int force = Random.Range(-100, 100);
					float flyForce = box.GetComponent<Rigidbody2D>().mass * 500.0f;
					box.GetComponent<Rigidbody2D>().AddForce(new Vector2(force, flyForce));
					active = true;
				}
			}
			if (active) {
				float flyForce = land.GetComponent<Rigidbody2D>().mass * 100.0f;
				land.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, flyForce));
			}
		}
	}
	
	public void SetGameMode(GameMode gameMode)
	{
		// The mode is stored first so that FlyBox's ready-mode check passes when called below.
		m_gameMode = gameMode;
		if (gameMode == GameMode.GM_READY) {
			MxUtils.EndableObject(line, false);
			if (MxOptionMgr.GetInstance().GetPlayCount() < 1) {
				MxUIMgr.GetInstance().ShowReadyFirst();
			} else {
				MxUIMgr.GetInstance().ShowReady();
			}
			FlyBox();
		} else if (gameMode == GameMode.GM_PLAY) {
			if (m_isSkillLine) {
				MxUtils.EndableObject(line, true);
			} else {
				MxUtils.EndableObject(line, false);
			}
			// Must run before MakeBox: it nulls lastBox, which makes MakeBox spawn at
			// m_vecCreateBox instead of above the highest box.
			ClearStage();
			MxUIMgr.GetInstance().ShowPlay();
			m_bestScore = MxOptionMgr.GetInstance().GetBestScore();
			MxUIMgr.GetInstance().SetBestLine(m_bestScore);
			MakeBox();
		} else if (gameMode == GameMode.GM_END) {
			MxOptionMgr.GetInstance().AddPlayCount();
			int count = MxOptionMgr.GetInstance().GetPlayCount();
			// Trace: play counts 1, 2, 3 show an ad at 3 and reset the count to 0, so the next
			// ready screen takes its first-play branch again.
			if (count % 3 == 0 && count != 0)
			{
				GoogleAdsManager.Instance.ShowInterstitial();
				MxOptionMgr.GetInstance().SetPlayCount(0);
			}
			
			// Stops a running capture so the swing pause flag does not stay set.
			if (m_isScreenshot) {
				StopCoroutine(m_captureCo);
				m_isScreenshot = false;
			}
			// Releases every remaining box to physics so the stack can topple.
			for (int i = 0; i < arrBox.Count; i++) {
				GameObject box = (GameObject)arrBox[i];
				if (box) {
					box.GetComponent<Rigidbody2D>().isKinematic = false;
				}
			}
			MxUtils.EndableObject(line, false);
			MxUIMgr.GetInstance().SetHighScore(m_count);
			int best = MxOptionMgr.GetInstance().GetBestScore();
			if (m_count > best) {
				best = m_count;
				MxOptionMgr.GetInstance().SetBestScore(best);
			}
			MxUIMgr.GetInstance().ShowEnd();
			// The next round's first box spawns at the fallen box's x, at height 0.
			if (lastBox) {
				m_vecCreateBox = lastBox.transform.position;
				m_vecCreateBox.y = 0.0f;
				Destroy(lastBox);
				lastBox = null;
			}

			// The third argument grows with the score, so 10 boxes pass 30.
			MoveCameraAndZoom(m_vecCenter, m_count * 3);
		}
	}
	
	public void ClearStage()
	{
		// Example: a best score of 30 gives 50 steps, so the unit is (10 - 5) / 50 = 0.1 and the
		// swing speed reaches its end value after about 50 boxes.
		int speedSteps = MxOptionMgr.GetInstance().GetBestScore() + 20;
		if (speedSteps < 20) {
			speedSteps = 20;
		}
		m_swingSpeedUnit = (SWING_SPEED_END - SWING_SPEED_START) / speedSteps;

		// The score carries over when the rewarded-video flag is set.
		if (UnityAdsManager.Instance.isVideoWatched == false)
		{
			m_count = 0;
		}
		MxUIMgr.GetInstance().SetScore(m_count);

		lastBox = null;

		m_swingSpeed = SWING_SPEED_START;

		for (int i = 0; i < arrBox.Count; i++) {
			Destroy((GameObject)arrBox[i]);
		}
		arrBox.Clear();
		
		m_isDropping = false;
		m_timerCreate = 0.0f;
		m_timerTotal = 0.0f;
		m_boxDropY = 0.0f;

		if (m_vecLand.y == 0.0f) {
			m_vecLand = land.transform.position;
		} else {
			land.transform.position = m_vecLand;
		}
	}
	
	public void GameProcess()
	{
		// Runs only while a box is falling. The first settled box becomes the highest; after that,
		// a box replaces it only if it is strictly higher.
		if (m_isDropping) {
			if (IsStopBox()) {
				m_isDropping = false;
				if (curHighBox == null) {
					curHighBox = lastBox;
				} else {
					foreach (GameObject box in arrBox) {
						if (box.transform.position.y > curHighBox.transform.position.y) {
							curHighBox = box;
						}
					}
				}
				Vector3 camPos = curHighBox.transform.position;
				MoveCameraAndZoom(camPos, 10.0f);

				// CountUp and the best-line update read lastBox, so both must run before MakeBox
				// replaces it.
				CountUp();
				MxUIMgr.GetInstance().ReSetBestLine(m_count, lastBox.transform.position.y);
				MakeBox();
				MxUIMgr.GetInstance().ShowScreenShot();
			}
		}
	}
	
	void CheckGameOver()
	{
		if (lastBox == null) {
			return;
		}
		if (lastBox.transform.position.y <
			Camera.main.transform.position.y - CHECK_GAMEOVER_DISTANCE) {
			SetGameMode(GameMode.GM_END);
		}
	}

	bool IsStopBox()
	{
		if (lastBox == null) {
			return false;
		}
		// Samples every 0.5 s: the box counts as stopped if it moved less than 0.01 since the last
		// sample, or once STOP_TIMER seconds have passed. After a stop, m_oldY is 0, so the next
		// drop's first sample is compared against 0.
		m_timerCreate += Time.deltaTime;
		m_timerTotal += Time.deltaTime;
		if (m_timerCreate > 0.5f) {
			m_timerCreate = 0.0f;
			if (Mathf.Abs(lastBox.transform.position.y - m_oldY) < 0.01f ||
			    m_timerTotal > STOP_TIMER) {
				m_timerTotal = 0.0f;
				m_oldY = 0.0f;
				return true;
			} else {
				m_oldY = lastBox.transform.position.y;
			}
		}
		return false;
	}

	public BoxType GetBoxType()
	{
		return m_boxType;
	}

	public void SetBoxType(BoxType boxType, Vector3 pos)
	{
		// Any type not listed here, including wood, uses the wood prefab.
		m_boxType = boxType;
		if (boxType == BoxType.BT_STEEL) {
			srcBox = srcBoxSteel;
		} else if (boxType == BoxType.BT_PAPER) {
			srcBox = srcBoxPaper;
		} else if (boxType == BoxType.BT_STONE) {
			srcBox = srcBoxStone;
		} else if (boxType == BoxType.BT_BALLOON) {
			srcBox = srcBoxBalloon;
		} else {
			srcBox = srcBoxWood;
		}
		m_vecCreateBox = pos;
		land.GetComponent<Rigidbody2D>().mass = srcBox.GetComponent<Rigidbody2D>().mass * LAND_MASS;
	}

	public void MakeBox()
	{
		// Every box after the first spawns 5 units above the highest box, at that box's x.
		if (lastBox != null) {
			m_boxDropY = curHighBox.transform.position.y + 5.0f;
			m_vecCreateBox = curHighBox.transform.position;
			m_vecCreateBox.y = m_boxDropY;
		}

		lastBox = Instantiate(srcBox, m_vecCreateBox, transform.rotation) as GameObject;
		// The collider stays off while the box swings so it cannot touch the stack; DropBox turns
		// it back on.
		lastBox.GetComponent<Collider2D>().enabled = false;
		if (m_isSkillLine) {
			line.transform.position = m_vecCreateBox;
		}
		arrBox.Add(lastBox);
		lastBox.GetComponent<Rigidbody2D>().Sleep();

		// The previous SwingBox loop has already ended, because DropBox set m_isDropping for the
		// last box.
		StartCoroutine(SwingBox());
	}

	public void AddForceToLastBox()
	{
		Vector2 addPos = new Vector2(50, 50);
		// A tap on the left half pushes the box right (x +50), a tap on the right half pushes it
		// left; the upward part is 50 either way.
		if (Input.mousePosition.x < Screen.width / 2) {
			addPos.x = 50.0f;
		} else {
			addPos.x = -50.0f;
		}
		lastBox.GetComponent<Rigidbody2D>().AddForce(addPos);
	}

	IEnumerator SwingBox()
	{
		// The test happens before adding, so the speed can exceed SWING_SPEED_END by one unit:
		// 10.0 becomes 10.1 when the unit is 0.1.
		if (m_swingSpeed <= SWING_SPEED_END) {
			m_swingSpeed += m_swingSpeedUnit;
		}
		// The swing half-width grows with height: a box at y 20 swings between -5 and 5.
		float swing = 3.0f + lastBox.transform.position.y * 0.1f; 
		float swingLeft = -swing;
		float swingRight = swing;
		m_vecSwing = lastBox.transform.position;
		lastBox.GetComponent<Rigidbody2D>().isKinematic = true;
		// Ends once DropBox sets m_isDropping or the box is destroyed. The direction flips only
		// after a bound is passed, so the box can overshoot by one frame's step.
		while (m_isDropping == false && lastBox != null) {
			if (m_isScreenshot == false) {
				if (m_vecSwing.x < swingLeft) {
					m_swingDir = 1;
				} else if (m_vecSwing.x > swingRight) {
					m_swingDir = -1;
				}

				m_vecSwing.x += Time.deltaTime * m_swingSpeed * m_swingDir;
				if (m_isSkillLine) {
					line.transform.position = m_vecSwing;
				}
				lastBox.transform.position = m_vecSwing;
			}
			yield return null;
		}
	}

	public void DropBox()
	{
		// Guards against repeat taps and undoes the sleep, kinematic and collider settings applied
		// in MakeBox and SwingBox.
		if (m_isDropping == false) {
			MxUIMgr.GetInstance().HideScreenShot();
			lastBox.GetComponent<Rigidbody2D>().isKinematic = false;
			lastBox.GetComponent<Rigidbody2D>().WakeUp();
			lastBox.GetComponent<Collider2D>().enabled = true;
			m_isDropping = true;
		}
	}
	
	void CountUp()
	{
		m_count++;
		MxUIMgr.GetInstance().SetScore(m_count);
		MxSoundMgr.GetInstance().PlayCoin();
		// Every fourth point adds one to the saved "Coins" count.
		if (m_count % 4 == 0 && m_count != 0)
		{
			PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 1);
		}

		Kinematic();
	}

	void Kinematic()
	{
		// m_bestScore / 2 is integer division. Example: count 30 and best 40 give (30 - 20) * 0.2
		// = 2, so boxes more than 12 units below the newest one are frozen.
		float plusLevel = (m_count - m_bestScore / 2) * STOP_BOX_LEVEL;
		if (plusLevel < 0) {
			plusLevel = 0;
		}
		float stopHeight = STOP_BOX_HEIGHT + plusLevel;
		if (stopHeight > STOP_BOX_HEIGHT_MAX) {
			stopHeight = STOP_BOX_HEIGHT_MAX;
		}
		float boxHeight = lastBox.transform.position.y - stopHeight;
		for (int i = 0; i < arrBox.Count; i++) {
			GameObject box = (GameObject)arrBox[i];
			if (box.transform.position.y < boxHeight) {
				box.GetComponent<Rigidbody2D>().isKinematic = true;
			}
		}
	}

	public bool IsScreenshot()
	{
		return m_isScreenshot;
	}

	public void ZoomOutAndCapture()
	{
		// Captures only in play mode, while no capture is running and a box is swinging rather
		// than falling.
		if (m_gameMode == GameMode.GM_PLAY) {
			if (m_isScreenshot) {
				return;
			}
			if (lastBox == null) {
				return;
			}
			if (m_isDropping) {
				return;
			}
			m_captureCo = StartCoroutine(ZoomOutAndCaptureCo(-2.8f, lastBox.transform.position.y));
		}
	}

	IEnumerator ZoomOutAndCaptureCo(float min, float max)
	{
		m_isScreenshot = true;
		MxUIMgr.GetInstance().HideScreenShot();
		MxUIMgr.GetInstance().HideBestLine();
		float zoomOld = Camera.main.orthographicSize;
		float zoom = zoomOld;
		Vector3 vecOld = Camera.main.transform.position;
		Vector3 vecMove = vecOld;
		// Frames the span from -2.8 up to the box. A box at y 20 gives a center of 8.6 and a zoom
		// of 12.9. The camera moves only when the zoom exceeds ZOOM_MIN, which means the box is
		// above y 5.2.
		vecMove.y = (min + lastBox.transform.position.y) / 2;
		zoom = (2.8f + lastBox.transform.position.y) / 2 + 1.5f;
		if (zoom > ZOOM_MIN) {
			MxCamera.instance.MoveCamera(vecMove, true, 10.0f);
			MxCamera.instance.ZoomCamera(zoom, true, 10.0f);
		}

		// Gives the camera half a second to settle before capturing, then another half second
		// before restoring the view.
		yield return new WaitForSeconds(0.5f);
		if (MxScreenshot.GetInstance() != null) {
			MxScreenshot.GetInstance().CaptureScreenshot();
		}

		yield return new WaitForSeconds(0.5f);
		if (zoom > ZOOM_MIN) {
			MxCamera.instance.MoveCamera(vecOld, true, 10.0f);
			MxCamera.instance.ZoomCamera(zoomOld, true, 10.0f);
		}

		MxUIMgr.GetInstance().ShowScreenShot();
		MxUIMgr.GetInstance().ShowBestLine();
		m_isScreenshot = false;
	}

	public float GetZoomForHeight(float height)
	{
		// Example: height 10 gives a zoom of 5.5 + 2 = 7.5.
		float zoom = ZOOM_MIN + (height * ZOOM_PER);
		if (zoom > ZOOM_MAX) {
			zoom = ZOOM_MAX;
		}
		return zoom;
	}

	public float GetAddYForHeight(float height)
	{
		// max is 22.5. For heights between 0 and 22.5, addY is (22.5 - 2h) / 20: h 5 gives 0.625,
		// and h 15 gives -0.375.
		float max = (ZOOM_MAX - ZOOM_MIN) / ZOOM_PER;
		float addY = 0.0f;
		if (max > height && height > 0.0f) {
			addY = (max - height * 2) / 20;
		}
		return addY;
	}

	public void MoveCameraAndZoom(Vector3 vecMoveTo, float frame)
	{
		if (vecMoveTo.y < 0) {
			vecMoveTo.y = 0;
		}
		// Keeps the camera's x, so the camera moves only vertically; negative targets are clamped
		// to y 0.
		vecMoveTo.x = Camera.main.transform.position.x;
		float zoom = GetZoomForHeight(vecMoveTo.y);
		float addY = GetAddYForHeight(vecMoveTo.y);
		vecMoveTo.y += addY;

		MxCamera.instance.MoveCamera(vecMoveTo, true, frame);
		MxCamera.instance.ZoomCamera(zoom, true, frame);
	}

	public void SkillLine()
	{
		m_isSkillLine = !m_isSkillLine;
		MxUtils.EndableObject(line, m_isSkillLine);
	}

	public void SkillSlow()
	{
		// The next MakeBox adds one speed unit back on top of the start speed.
		m_swingSpeed = SWING_SPEED_START;
	}
}
