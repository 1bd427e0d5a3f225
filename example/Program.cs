/*
 * Builds the game's scene by hand and then drives it from standard input. Main calls BuildScene,
 * which resets the engine, creates and wires every object, starts the scene and runs one frame so
 * each active behaviour's Start has run. It then passes each input line to Execute until input
 * ends or the engine is quitting, and finishes with Engine.Quit. Execute turns a command into
 * Input calls and engine frames, or into a direct method call through Click, and answers with
 * Status, which reads the game and UI managers and the Coins preference. Fill wires the public
 * fields of the UI and Facebook managers by reflection, reusing scene objects that have a field's
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It builds the scene in code, as the scene file would hold
/// it, runs the frame loop at 60 frames a second and turns typed commands into touches, keys and
/// UI-button clicks, printing one status line after each.
/// </summary>
public static class Example
{
	/// <summary>
	/// Also the answer to an unknown command and to one whose argument is missing or is not a
	/// number; a missing object or method answers with the exception's message instead.
	/// </summary>
	const string USAGE = "commands: wait S | tap | tap X Y | tap NAME | drag NAME X Y | key NAME | click METHOD";

	/// <summary>
	/// The world buttons of MxUIMgr and their places; the screenshot button is placed by the game.
	/// </summary>
	static readonly Dictionary<string, Vector3> BUTTONS = new Dictionary<string, Vector3> {
		["buttonRate"] = new Vector3(-2, 3.5f), ["buttonLike"] = new Vector3(-0.7f, 3.5f),
		["buttonMoreGames"] = new Vector3(0.7f, 3.5f), ["buttonBGMon"] = new Vector3(-2, 2.2f),
		["buttonBGMoff"] = new Vector3(-0.7f, 2.2f), ["buttonVibOn"] = new Vector3(0.7f, 2.2f),
		["buttonVibOff"] = new Vector3(2, 2.2f), ["buttonRetry"] = new Vector3(-1, -1.5f),
		["buttonTitle"] = new Vector3(1, -1.5f), ["buttonLeaderboard"] = new Vector3(-1, -3),
		["buttonShareURL"] = new Vector3(1, -3), ["buttonScreenShot"] = new Vector3(0, 0),
	};

	/// <summary>
	/// Dialogues that the scene holds hidden until the game shows them.
	/// </summary>
	static readonly string[] POPUPS = { "adDialogue", "purchaseSuccesful", "purchaseFail" };

	public static void Main(string[] p_args)
	{
		// The optional first argument is the data folder, which defaults to save under the working
		// directory; Engine.Reset makes it absolute, creates it and unloads PlayerPrefs.
		BuildScene(p_args.Length > 0 ? p_args[0] : "save");
		Console.WriteLine(USAGE);
		Console.WriteLine(Status());
		string line;
		// The loop stops at end of input, where ReadLine gives null, or as soon as the engine is
		// quitting; that flag is checked before each read.
		while (!Engine.isQuitting && (line = Console.ReadLine()) != null) {
			Console.WriteLine(Execute(line));
		}
		// Quit returns at once when isQuitting is already set, so if that flag ended the loop
		// nothing is sent twice; otherwise this sends OnApplicationQuit and saves PlayerPrefs.
		Engine.Quit();
	}

	public static void BuildScene(string p_dataPath)
	{
		// Reset first destroys any earlier scene and clears the engine's lists, so BuildScene can
		// run again in the same process.
		Engine.Reset(p_dataPath);
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		// The engine's mouse raycast and ScreenPoint map screen points through Camera.main; this
		// is the only camera built, orthographic with size 5, seen from z -10.
		camera.AddComponent<Camera>().orthographicSize = 5;
		camera.AddComponent<MxCamera>();
		// Land's 3 by 1 collider spans x -1.5 to 1.5 and y -5.25 to -4.25; its kinematic body
		// keeps physics from moving it.
		GameObject land = Collide(new GameObject("Land"), new Vector3(0, -4.75f, 0), new Vector2(3, 1));
		land.AddComponent<Rigidbody2D>().isKinematic = true;

		// Index i is cast to BoxType, and GameMgr later reads the boxes back by (int)BoxType, so
		// this order must follow BoxType's numbering. Masses pair by index: index 2 is Stone, with
		// mass 1.5.
		string[] boxNames = { "Wood", "Paper", "Stone", "Steel", "Balloon" };
		float[] boxMasses = { 1.0f, 0.6f, 1.5f, 2.0f, 0.5f };
		GameObject[] boxes = new GameObject[boxNames.Length];
		for (int i = 0; i < boxes.Length; i++) {
			// Prefab objects stay out of the running scene, so these boxes are not woken, found or
			// updated; only their Instantiate copies take part.
			boxes[i] = Collide(Engine.Prefab("Box" + boxNames[i]), new Vector3(0, 0), new Vector2(1.6f, 1.6f));
			boxes[i].tag = "BLOCK";
			boxes[i].AddComponent<Rigidbody2D>().mass = boxMasses[i];
			boxes[i].AddComponent<SpriteRenderer>();
			boxes[i].AddComponent<MxBox>().boxType = (BoxType)i;
		}
		GameObject waterDrop = Engine.Prefab("WaterDrop");
		waterDrop.AddComponent<Rigidbody2D>();
		waterDrop.AddComponent<SpriteRenderer>();
		GameObject scoreRow = Engine.Prefab("ScoreEntryPanel");
		Child(scoreRow, "FriendName").AddComponent<Text>();
		Child(scoreRow, "FriendPic").AddComponent<Image>();
		Child(scoreRow, "FriendScore").AddComponent<Text>();
		Resources.Place("Prefabs/ScoreEntryPanel", scoreRow);

		// The title's box selector, in the shop's order, each locked box under its hider.
		GameObject selectBoxes = new GameObject("selectBoxes");
		// The order differs from boxNames (Stone before Paper) and adds Metal. Buttons sit 1.7
		// apart, so Steel at i = 3 is at x 5.1. Every box except Wood gets a hider at its button's
		// place.
		string[] selectNames = { "Wood", "Stone", "Paper", "Steel", "Balloon", "Metal" };
		for (int i = 0; i < selectNames.Length; i++) {
			Collide(Child(selectBoxes, "buttonBox" + selectNames[i]), new Vector3(1.7f * i, 0), new Vector2(1.6f, 1.6f));
			if (i > 0) {
				Child(selectBoxes, "hiderBox" + selectNames[i]).transform.localPosition = new Vector3(1.7f * i, 0);
			}
		}
		GameObject slider = Collide(new GameObject("slider"), new Vector3(0, -2), new Vector2(5, 1));
		MxSldier sldier = slider.AddComponent<MxSldier>();
		sldier.thumb = Child(slider, "thumb").transform;
		sldier.linked = selectBoxes.transform;

		new GameObject("Screenshot").AddComponent<MxScreenshot>();
		// Fill creates or finds one object for each public field MxUIMgr declares, placing the
		// world buttons and hiding the popups.
		Fill(new GameObject("UIMgr").AddComponent<MxUIMgr>());
		MxSoundMgr sound = new GameObject("SoundMgr").AddComponent<MxSoundMgr>();
		sound.arrAudioClip = new[] { Clip("coin"), Clip("drop"), Clip("water1"), Clip("water2") };
		sound.arrBGMClip = new[] { Clip("music") };
		new GameObject("FadeManager").AddComponent<FadeManager>().fadeImage = new GameObject("fadeImage").AddComponent<Image>();
		FBManager facebook = Fill(new GameObject("FBManager").AddComponent<FBManager>());
		// Fill sets GameObject fields to bare objects, so these two dialogue fields receive their
		// Text and Image here.
		facebook.DialogueUserName.AddComponent<Text>();
		facebook.DialogueProfilePic.AddComponent<Image>();

		GameObject promotion = new GameObject("InAppPromotion");
		promotion.AddComponent<Image>();
		IACP iacp = promotion.AddComponent<IACP>();
		// Button.image looks up the Image on its own object, so the Button shares the promotion's
		// object with the Image added above.
		iacp.btnIAP = promotion.AddComponent<Button>();
		iacp.gameIcons = new[] { new Sprite { name = "icon1" }, new Sprite { name = "icon2" } };
		iacp.gameLinks = new[] { "https://example.com/game1", "https://example.com/game2" };
		for (int i = 0; i < 3; i++) {
			GameObject cloud = new GameObject("Cloud" + (i + 1));
			// The three clouds sit at x -3, 1, 5 and y 1, 2.5, 4, all at z 5.
			cloud.transform.position = new Vector3(-3 + 4 * i, 1 + 1.5f * i, 5);
			cloud.AddComponent<SpriteRenderer>();
			cloud.AddComponent<MxCloud>();
		}

		// Awake runs in creation order in StartScene, so GameMgr, created last, wakes after every
		// other manager.
		MxGameMgr game = new GameObject("GameMgr").AddComponent<MxGameMgr>();
		game.srcBoxWood = boxes[(int)BoxType.BT_WOOD];
		game.srcBoxPaper = boxes[(int)BoxType.BT_PAPER];
		game.srcBoxStone = boxes[(int)BoxType.BT_STONE];
		game.srcBoxSteel = boxes[(int)BoxType.BT_STEEL];
		game.srcBoxBalloon = boxes[(int)BoxType.BT_BALLOON];
		game.srcWaterDrop = waterDrop;
		game.land = land;
		game.line = new GameObject("line").transform;
		Engine.StartScene();
		// One frame after StartScene runs Start on active behaviours, so the first Status already
		// sees a started game.
		Engine.Frame();
	}

	static GameObject Child(GameObject p_parent, string p_name)
	{
		GameObject child = new GameObject(p_name);
		// With worldPositionStays false, the child keeps a local position of zero and so sits on
		// its parent.
		child.transform.SetParent(p_parent.transform, false);
		return child;
	}

	static GameObject Collide(GameObject p_object, Vector3 p_localPosition, Vector2 p_size)
	{
		p_object.transform.localPosition = p_localPosition;
		p_object.AddComponent<BoxCollider2D>().size = p_size;
		return p_object;
	}

	static AudioClip Clip(string p_name)
	{
		return new AudioClip { name = p_name };
	}

	/// <summary>
	/// Fills each public field of a behaviour with the scene's object of that name, or a new one
	/// named after the field, carrying the component that the field's type asks for.
	/// </summary>
	static T Fill<T>(T p_behaviour) where T : MonoBehaviour
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			// Array fields that already hold an array keep its length and get one new object per
			// slot, named after the field plus the index, such as name0.
			if (field.GetValue(p_behaviour) is GameObject[] array) {
				for (int i = 0; i < array.Length; i++) {
					array[i] = new GameObject(field.Name + i);
				}
				continue;
			}
			// Engine.Find sees only active scene objects, so a field named after one built
			// earlier, such as selectBoxes, gets that object rather than a new one.
			GameObject go = Engine.Find(field.Name) ?? new GameObject(field.Name);
			if (BUTTONS.ContainsKey(field.Name)) {
				Collide(go, BUTTONS[field.Name], new Vector2(1, 1));
			}
			// MxUtils.ChangeText(Transform) reads the TextMesh through GetComponent, so a text
			// field needs one on its object.
			if (field.Name.StartsWith("text") && field.FieldType == typeof(Transform)) {
				go.AddComponent<TextMesh>();
			}
			// Popups start hidden, and Engine.Find skips inactive objects, so a tap on a hidden
			// popup by name fails until the game shows it.
			go.SetActive(!POPUPS.Contains(field.Name));
			if (field.FieldType == typeof(GameObject)) {
				field.SetValue(p_behaviour, go);
			} else if (field.FieldType == typeof(Transform)) {
				field.SetValue(p_behaviour, go.transform);
			} else {
				// Any other field type, such as a Canvas, gets a new component of exactly that
				// type on the object.
				field.SetValue(p_behaviour, go.AddComponent(field.FieldType));
			}
		}
		return p_behaviour;
	}

	/// <summary>
	/// Runs one command and returns the status line (or what went wrong with the command).
	/// </summary>
	public static string Execute(string p_line)
	{
		// RemoveEmptyEntries makes extra spaces harmless, and an empty line only reports the
		// status.
		string[] words = p_line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			if (words.Length == 0) {
				return Status();
			} else if (words[0] == "wait") {
				// Run rounds the seconds to whole 60 fps frames: wait 0.5 runs 30 frames, and wait
				// 0.005 runs none.
				Engine.Run(Number(words[1]));
			} else if (words[0] == "tap") {
				// Screen.width and Screen.height divide as integers here, so a bare tap lands at
				// the screen's middle.
				Vector3 point = new Vector3(Screen.width / 2, Screen.height / 2);
				if (words.Length == 2) {
					point = ScreenPoint(words[1]);
				} else if (words.Length > 2) {
					point = new Vector3(Number(words[1]), Number(words[2]));
				}
				// The touch is held for one frame and released in the next, so the press and its
				// release fall in separate frames.
				Input.Touch(point);
				Engine.Frame();
				Input.Release();
				Engine.Frame();
			} else if (words[0] == "drag") {
				Vector3 from = ScreenPoint(words[1]);
				Vector3 to = new Vector3(Number(words[2]), Number(words[3]));
				// The drag makes eleven touches, both ends included, one frame each. From
				// (100,100) to (200,100), x goes 100, 110, and so on up to 200, and the release
				// follows in a frame of its own.
				for (int i = 0; i <= 10; i++) {
					Input.Touch(from + (to - from) / 10 * i);
					Engine.Frame();
				}
				Input.Release();
				Engine.Frame();
			} else if (words[0] == "key") {
				Input.PressKey(words[1]);
				Engine.Frame();
			} else if (words[0] == "click") {
				Click(words[1]);
			} else {
				return USAGE;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
			return e is ArgumentException ? e.Message : USAGE;
		}
		return Status();
	}

	static float Number(string p_word)
	{
		// The invariant culture makes 0.5 parse with a dot whatever the machine's locale.
		return float.Parse(p_word, CultureInfo.InvariantCulture);
	}

	static Vector3 ScreenPoint(string p_name)
	{
		GameObject target = Engine.Find(p_name);
		if (target == null) {
			throw new ArgumentException("no active object named " + p_name);
		}
		return Camera.main.WorldToScreenPoint(target.transform.position);
	}

	/// <summary>
	/// A UI button: calls that public method on the scene behaviour that has it.
	/// </summary>
	static void Click(string p_method)
	{
		// Behaviours(false) includes behaviours on inactive objects, so a click can reach a hidden
		// dialogue's method; the first behaviour, in creation order, that declares a public
		// parameterless method of that name wins.
		foreach (MonoBehaviour behaviour in Engine.Behaviours(false)) {
			MethodInfo method = behaviour.GetType().GetMethod(p_method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes);
			if (method != null) {
				try {
					method.Invoke(behaviour, null);
				} catch (TargetInvocationException e) {
					// An exception thrown inside the called method is logged, and the status is
					// still printed.
					Debug.LogException(e.InnerException);
				}
				return;
			}
		}
		throw new ArgumentException("no button calls " + p_method);
	}

	/// <summary>
	/// Mode, score, best, coins and what is shown: the enabled canvases and open dialogues.
	/// </summary>
	public static string Status()
	{
		MxGameMgr game = MxGameMgr.GetInstance();
		MxUIMgr ui = MxUIMgr.GetInstance();
		List<string> shown = new List<string>();
		// A Canvas field counts when the Canvas is enabled; a GameObject field counts only if it
		// is a popup and its own active flag is set, whatever its parents are.
		foreach (FieldInfo field in typeof(MxUIMgr).GetFields()) {
			object value = field.GetValue(ui);
			if ((value is Canvas canvas && canvas.enabled) || (value is GameObject popup && POPUPS.Contains(field.Name) && popup.activeSelf)) {
				shown.Add(field.Name);
			}
		}
		return string.Format("mode={0} score={1} best={2} coins={3} shown={4}", game.GetGameMode(), game.GetScore(),
		                     game.GetBestScore(), PlayerPrefs.GetInt("Coins"), string.Join(",", shown));
	}
}
