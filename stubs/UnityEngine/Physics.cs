// Stand-in for the Unity engine (UnityEngine): plain 2D physics, the camera and the raycast, written
// for this game's scripts. Not Unity's code: no rotation and no sideways pushes, a falling box stops
// on the collider it comes down onto.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		/// <summary>
		/// One of Unity's physics steps: a force changes the velocity by force / mass times this.
		/// </summary>
		public const float FORCE_STEP = 0.02f;

		public float mass = 1.0f;
		public bool isKinematic = false;
		public Vector2 velocity;
		internal bool m_sleeping = false;
		internal Collider2D m_contact;

		public void AddForce(Vector2 p_force)
		{
			if (isKinematic) {
				return;
			}
			velocity += p_force * (FORCE_STEP / mass);
			m_sleeping = false;
		}

		public void Sleep()
		{
			m_sleeping = true;
		}

		public void WakeUp()
		{
			m_sleeping = false;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal Vector2 HalfSize()
		{
			return new Vector2(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y)) * 0.5f;
		}

		internal bool Contains(Vector2 p_point)
		{
			Vector2 half = HalfSize();
			Vector3 center = transform.position;
			return Mathf.Abs(p_point.x - center.x) <= half.x && Mathf.Abs(p_point.y - center.y) <= half.y;
		}
	}

	public class Collision2D
	{
		public Collider2D collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public Transform transform { get { return collider ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D p_hit)
		{
			return p_hit.collider;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public static class Physics2D
	{
		public const float GRAVITY = -9.81f;

		/// <summary>
		/// A ray along z seen from the camera: it hits the first active, enabled collider of the
		/// running scene under the point.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 p_origin, Vector2 p_direction)
		{
			foreach (BoxCollider2D collider in Colliders()) {
				if (collider.Contains(p_origin)) {
					return new RaycastHit2D { collider = collider };
				}
			}
			return new RaycastHit2D();
		}

		static List<BoxCollider2D> Colliders()
		{
			List<BoxCollider2D> list = new List<BoxCollider2D>();
			foreach (GameObject go in Engine.s_objects) {
				BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
				if (collider && collider.enabled && go.inScene && go.activeInHierarchy) {
					list.Add(collider);
				}
			}
			return list;
		}

		/// <summary>
		/// Moves every awake dynamic body, lowest first. A body whose box comes down onto another
		/// collider stops on top of it, and its behaviours get OnCollisionEnter2D once for that
		/// contact.
		/// </summary>
		internal static void Simulate(float p_deltaTime)
		{
			if (p_deltaTime <= 0.0f) {
				return;
			}
			List<BoxCollider2D> colliders = Colliders();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Engine.s_objects) {
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body && !body.isKinematic && !body.m_sleeping && go.inScene && go.activeInHierarchy) {
					bodies.Add(body);
				}
			}
			bodies.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
			foreach (Rigidbody2D body in bodies) {
				body.velocity.y += GRAVITY * p_deltaTime;
				Vector3 from = body.transform.position;
				Vector3 to = from + (Vector3)(body.velocity * p_deltaTime);
				BoxCollider2D box = body.GetComponent<BoxCollider2D>();
				Collider2D contact = null;
				if (box && box.enabled && body.velocity.y < 0.0f) {
					Vector2 half = box.HalfSize();
					float landY = float.MinValue;
					foreach (BoxCollider2D other in colliders) {
						Vector2 otherHalf = other.HalfSize();
						float top = other.transform.position.y + otherHalf.y;
						if (other != box && Mathf.Abs(to.x - other.transform.position.x) < half.x + otherHalf.x &&
						    from.y - half.y >= top - 0.001f && to.y - half.y < top && top > landY) {
							landY = top;
							contact = other;
						}
					}
					if (contact) {
						to.y = landY + half.y;
						body.velocity = Vector2.zero;
					}
				}
				body.transform.position = to;
				if (contact && contact != body.m_contact) {
					Engine.SendAll(body, "OnCollisionEnter2D", new Collision2D { collider = contact });
				}
				body.m_contact = contact;
			}
		}
	}

	/// <summary>
	/// Orthographic: the screen's height shows twice the size in world units around the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		static Camera s_main;

		public float orthographicSize = 5.0f;

		public static Camera main
		{
			get {
				if (!s_main) {
					s_main = FindObjectOfType<Camera>();
				}
				return s_main;
			}
		}

		float Unit()
		{
			return orthographicSize * 2.0f / Screen.height;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p_point)
		{
			Vector3 center = transform.position;
			return new Vector3(center.x + (p_point.x - Screen.width / 2.0f) * Unit(),
			                   center.y + (p_point.y - Screen.height / 2.0f) * Unit(), center.z + p_point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p_point)
		{
			Vector3 center = transform.position;
			return new Vector3((p_point.x - center.x) / Unit() + Screen.width / 2.0f,
			                   (p_point.y - center.y) / Unit() + Screen.height / 2.0f, p_point.z - center.z);
		}

		public Ray ScreenPointToRay(Vector3 p_point)
		{
			return new Ray { origin = ScreenToWorldPoint(new Vector3(p_point.x, p_point.y, 0)), direction = new Vector3(0, 0, 1) };
		}
	}
}
