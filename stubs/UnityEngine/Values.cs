// Stand-in for the Unity engine (UnityEngine): its value types, maths, random numbers and time,
// written for this game's scripts. Not Unity's code: only the members that src/ and example/ call.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Vector2, which also has -, / and float-first *, this stub has only vector +
	/// vector and vector * float.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public Vector2(float p_x, float p_y)
		{
			x = p_x;
			y = p_y;
		}

		public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
		public static Vector2 operator *(Vector2 p_a, float p_f) { return new Vector2(p_a.x * p_f, p_a.y * p_f); }
		public static implicit operator Vector3(Vector2 p_v) { return new Vector3(p_v.x, p_v.y, 0); }
		public static implicit operator Vector2(Vector3 p_v) { return new Vector2(p_v.x, p_v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float p_x, float p_y)
		{
			x = p_x;
			y = p_y;
			z = 0;
		}

		public Vector3(float p_x, float p_y, float p_z)
		{
			x = p_x;
			y = p_y;
			z = p_z;
		}

		public void Set(float p_x, float p_y, float p_z)
		{
			x = p_x;
			y = p_y;
			z = p_z;
		}

		public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
		public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
		public static Vector3 operator *(Vector3 p_a, float p_f) { return new Vector3(p_a.x * p_f, p_a.y * p_f, p_a.z * p_f); }
		public static Vector3 operator /(Vector3 p_a, float p_f) { return new Vector3(p_a.x / p_f, p_a.y / p_f, p_a.z / p_f); }
	}

	/// <summary>
	/// This stub's Quaternion has only w, so identity is the one value it can stand for. Unity's
	/// has x, y, z and w, and its identity also has w = 1.
	/// </summary>
	public struct Quaternion
	{
		public float w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public Color(float p_r, float p_g, float p_b, float p_a)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = p_a;
		}

		/// <summary>
		/// p_t is clamped to [0, 1].
		/// </summary>
		public static Color Lerp(Color p_a, Color p_b, float p_t)
		{
			float t = System.Math.Clamp(p_t, 0.0f, 1.0f);
			return new Color(p_a.r + (p_b.r - p_a.r) * t, p_a.g + (p_b.g - p_a.g) * t,
			                 p_a.b + (p_b.b - p_a.b) * t, p_a.a + (p_b.a - p_a.a) * t);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float p_x, float p_y, float p_width, float p_height)
		{
			x = p_x;
			y = p_y;
			width = p_width;
			height = p_height;
		}
	}

	public static class Mathf
	{
		public static float Abs(float p_f)
		{
			return System.Math.Abs(p_f);
		}
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>
		/// The maximum is excluded.
		/// </summary>
		public static int Range(int p_min, int p_max)
		{
			return p_max > p_min ? s_random.Next(p_min, p_max) : p_min;
		}

		/// <summary>
		/// The maximum is included.
		/// </summary>
		public static float Range(float p_min, float p_max)
		{
			return p_min + (float)s_random.NextDouble() * (p_max - p_min);
		}
	}

	/// <summary>
	/// deltaTime is the frame's time times timeScale; time is the game time so far.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1.0f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}
}
