// Stand-in for the Unity engine (UnityEngine): the application, screen, input, saved settings,
// sound, text, textures and the other engine services, written for this game's scripts. Not
// Unity's code. Nothing is drawn or heard: sounds, links, vibration and text are printed, so a
// person sees them.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object p_message)
		{
			System.Console.WriteLine(p_message);
		}

		public static void LogException(System.Exception p_exception)
		{
			Log("[exception] " + p_exception);
		}

		/// <summary>
		/// Shown text is printed when it changes; returns the new text.
		/// </summary>
		internal static string ShowText(string p_name, string p_old, string p_new)
		{
			if (p_new != p_old) {
				Log("[text] " + p_name + ": " + p_new);
			}
			return p_new;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = 60;

		public static bool isEditor { get { return false; } }

		public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");

		public static void OpenURL(string p_url)
		{
			Debug.Log("[open] " + p_url);
		}

		public static void Quit()
		{
			Engine.Quit();
		}

		public static void CaptureScreenshot(string p_fileName)
		{
			File.WriteAllBytes(p_fileName, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("[vibrate]");
		}
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	/// <summary>
	/// Set by the host for one frame: a touch (Fire1 and the mouse) and the keys pressed, by name.
	/// </summary>
	public static class Input
	{
		internal static bool s_pressed = false;
		internal static bool s_held = false;
		internal static bool s_released = false;
		static HashSet<string> s_keys = new HashSet<string>();

		public static Vector3 mousePosition;

		public static bool GetButtonDown(string p_buttonName)
		{
			return p_buttonName == "Fire1" && s_pressed;
		}

		public static bool GetKeyDown(string p_name)
		{
			return s_keys.Contains(p_name.ToLowerInvariant());
		}

		public static bool GetKeyDown(KeyCode p_key)
		{
			return GetKeyDown(p_key.ToString());
		}

		public static bool GetKey(KeyCode p_key)
		{
			return GetKeyDown(p_key);
		}

		/// <summary>
		/// The touch begins, or goes on, at that screen point in the next frame.
		/// </summary>
		public static void Touch(Vector3 p_position)
		{
			s_pressed = !s_held;
			s_held = true;
			mousePosition = p_position;
		}

		/// <summary>
		/// The touch ends in the next frame.
		/// </summary>
		public static void Release()
		{
			s_released = s_held;
			s_held = false;
		}

		public static void PressKey(string p_name)
		{
			s_keys.Add(p_name.ToLowerInvariant());
		}

		internal static void EndFrame()
		{
			s_pressed = false;
			s_released = false;
			s_keys.Clear();
		}
	}

	/// <summary>
	/// Ints kept in a file in Application.persistentDataPath, read at the first use and written by
	/// Save and when the program quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Values
		{
			get {
				if (s_values == null) {
					s_values = new Dictionary<string, int>();
					if (File.Exists(FilePath)) {
						foreach (string line in File.ReadAllLines(FilePath)) {
							int split = line.LastIndexOf('=');
							s_values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
						}
					}
				}
				return s_values;
			}
		}

		internal static void Unload()
		{
			s_values = null;
		}

		public static int GetInt(string p_key)
		{
			return Values.TryGetValue(p_key, out int value) ? value : 0;
		}

		public static void SetInt(string p_key, int p_value)
		{
			Values[p_key] = p_value;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	/// <summary>
	/// Returns what the host placed under a path, as the project's Resources folder would hold it.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static void Place(string p_path, Object p_asset)
		{
			s_assets[p_path] = p_asset;
		}

		public static Object Load(string p_path, System.Type p_type)
		{
			return s_assets.TryGetValue(p_path, out Object asset) && p_type.IsInstanceOfType(asset) ? asset : null;
		}
	}

	/// <summary>
	/// Waits in game time, so a time scale of 0 holds it.
	/// </summary>
	public class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float p_seconds)
		{
			m_seconds = p_seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HideInInspector : System.Attribute
	{
	}

	/// <summary>
	/// A blank placeholder for a sound file.
	/// </summary>
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop = false;
		public float volume = 1.0f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("[sound] play " + clip);
		}

		public void Stop()
		{
			if (isPlaying) {
				Debug.Log("[sound] stop " + clip);
			}
			isPlaying = false;
		}
	}

	public class Canvas : Behaviour
	{
	}

	/// <summary>
	/// Nothing is animated here, so rebinding has no state to reset.
	/// </summary>
	public class Animator : Behaviour
	{
		public void Rebind()
		{
		}
	}

	public class SpriteRenderer : Component
	{
		public int sortingOrder = 0;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		string m_text;

		public string text
		{
			get { return m_text; }
			set { m_text = Debug.ShowText(name, m_text, value); }
		}
	}

	public enum TextureFormat
	{
		RGB24
	}

	/// <summary>
	/// Nothing is drawn, so a texture stays blank (black); its PNG has its real size.
	/// </summary>
	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int p_width, int p_height)
		{
			width = p_width;
			height = p_height;
		}

		public Texture2D(int p_width, int p_height, TextureFormat p_format, bool p_mipChain) : this(p_width, p_height)
		{
		}

		public void ReadPixels(Rect p_source, int p_destX, int p_destY, bool p_recalculateMipMaps)
		{
		}

		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			using (MemoryStream stream = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 3], width, height,
					StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create(Texture2D p_texture, Rect p_rect, Vector2 p_pivot)
		{
			return new Sprite { texture = p_texture };
		}
	}
}
