// Stand-in for the Unity engine (UnityEngine): its object model and its frame loop, written for
// this game's scripts. Not Unity's code: only the members that src/ and example/ call.
// Engine is the host's side (what the Unity player does): it builds, starts and runs the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FRAME_TIME = 1.0f / 60.0f;

		internal static List<GameObject> s_objects = new List<GameObject>();
		static List<Object> s_toDestroy = new List<Object>();
		static List<Routine> s_routines = new List<Routine>();
		static List<Invocation> s_invokes = new List<Invocation>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static Collider2D s_pressed;
		static int s_frame = 0;

		public static bool isStarted { get; private set; }
		public static bool isQuitting { get; private set; }

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float waitUntil;
			public bool endOfFrame;
			public int frame;
			public Coroutine handle = new Coroutine();
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float rate;
		}

		/// <summary>
		/// Drops the running scene and everything loaded, as a new start of the program with its
		/// data folder.
		/// </summary>
		public static void Reset(string p_dataPath)
		{
			foreach (GameObject go in s_objects.ToArray()) {
				DestroyNow(go);
			}
			s_objects.Clear();
			s_toDestroy.Clear();
			s_routines.Clear();
			s_invokes.Clear();
			Resources.s_assets.Clear();
			s_pressed = null;
			s_frame = 0;
			isStarted = false;
			isQuitting = false;
			Time.timeScale = 1.0f;
			Time.time = 0.0f;
			Input.s_held = false;
			Input.EndFrame();
			Application.persistentDataPath = System.IO.Path.GetFullPath(p_dataPath);
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Unload();
		}

		/// <summary>
		/// A GameObject kept out of the running scene: a prefab or another asset.
		/// </summary>
		public static GameObject Prefab(string p_name)
		{
			GameObject go = new GameObject(p_name);
			go.m_isPrefab = true;
			return go;
		}

		/// <summary>
		/// Loads the scene as built: Awake of every behaviour in creation order.
		/// </summary>
		public static void StartScene()
		{
			isStarted = true;
			// Behaviours(false) includes behaviours on inactive objects, so Awake runs here for
			// those too; Unity wakes a behaviour only once its object is active, and then also
			// sends OnEnable, which this engine never sends.
			foreach (MonoBehaviour behaviour in Behaviours(false)) {
				Wake(behaviour);
			}
		}

		public static void Run(float p_seconds)
		{
			int frames = (int)Math.Round(p_seconds / FRAME_TIME);
			for (int i = 0; i < frames && !isQuitting; i++) {
				Frame();
			}
		}

		/// <summary>
		/// One frame: physics, mouse events, Start and Update, coroutines, invokes, the end of the
		/// frame, then the frame's destroys.
		/// </summary>
		public static void Frame()
		{
			s_frame++;
			Time.deltaTime = FRAME_TIME * Time.timeScale;
			Time.time += Time.deltaTime;
			// Physics steps once a frame by the frame's time, and neither FixedUpdate nor
			// LateUpdate is sent; Unity steps physics on its fixed timestep and calls both.
			Physics2D.Simulate(Time.deltaTime);
			MouseEvents();
			List<MonoBehaviour> behaviours = Behaviours(true);
			foreach (MonoBehaviour behaviour in behaviours) {
				if (!behaviour.m_started && behaviour.isActiveAndEnabled) {
					behaviour.m_started = true;
					Send(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.isActiveAndEnabled) {
					Send(behaviour, "Update", null);
				}
			}
			StepRoutines(false);
			foreach (Invocation invocation in s_invokes.ToArray()) {
				if (!invocation.owner) {
					s_invokes.Remove(invocation);
				} else if (Time.time >= invocation.time) {
					if (invocation.rate > 0) {
						invocation.time += invocation.rate;
					} else {
						s_invokes.Remove(invocation);
					}
					Send(invocation.owner, invocation.method, null);
				}
			}
			StepRoutines(true);
			Input.EndFrame();
			foreach (Object obj in s_toDestroy.ToArray()) {
				DestroyNow(obj);
			}
			s_toDestroy.Clear();
		}

		/// <summary>
		/// The program ends: OnApplicationQuit, then PlayerPrefs are written.
		/// </summary>
		public static void Quit()
		{
			if (isQuitting) {
				return;
			}
			isQuitting = true;
			foreach (MonoBehaviour behaviour in Behaviours(false)) {
				Send(behaviour, "OnApplicationQuit", null);
			}
			PlayerPrefs.Save();
			Debug.Log("[quit]");
		}

		/// <summary>
		/// The active object of that name in the running scene, or null.
		/// </summary>
		public static GameObject Find(string p_name)
		{
			foreach (GameObject go in s_objects) {
				if (go.name == p_name && go.inScene && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// The behaviours of the running scene, in creation order; p_active keeps only those on
		/// active objects.
		/// </summary>
		public static List<MonoBehaviour> Behaviours(bool p_active)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray()) {
				if (go.inScene && (!p_active || go.activeInHierarchy)) {
					foreach (Component component in go.m_components) {
						if (component is MonoBehaviour behaviour) {
							list.Add(behaviour);
						}
					}
				}
			}
			return list;
		}

		internal static void Wake(MonoBehaviour p_behaviour)
		{
			if (!p_behaviour.m_awoken) {
				p_behaviour.m_awoken = true;
				Send(p_behaviour, "Awake", null);
			}
		}

		/// <summary>
		/// Calls a message method (public or not) on a behaviour; an exception is logged and the
		/// loop goes on, as in Unity.
		/// </summary>
		internal static void Send(MonoBehaviour p_behaviour, string p_method, object p_arg)
		{
			MethodInfo method = FindMethod(p_behaviour.GetType(), p_method);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(p_behaviour, method.GetParameters().Length == 0 ? null : new object[] { p_arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo FindMethod(Type p_type, string p_name)
		{
			string key = p_type.FullName + "." + p_name;
			if (!s_methods.TryGetValue(key, out MethodInfo found)) {
				for (Type type = p_type; found == null && type != typeof(MonoBehaviour); type = type.BaseType) {
					foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (method.Name == p_name && method.GetParameters().Length <= 1) {
							found = method;
						}
					}
				}
				s_methods[key] = found;
			}
			return found;
		}

		internal static Coroutine StartRoutine(MonoBehaviour p_owner, IEnumerator p_body)
		{
			Routine routine = new Routine { owner = p_owner, body = p_body };
			s_routines.Add(routine);
			Step(routine);
			return routine.handle;
		}

		internal static Coroutine StartRoutine(MonoBehaviour p_owner, string p_method)
		{
			MethodInfo method = FindMethod(p_owner.GetType(), p_method);
			return StartRoutine(p_owner, (IEnumerator)method.Invoke(p_owner, null));
		}

		internal static void StopRoutine(Coroutine p_handle)
		{
			s_routines.RemoveAll(r => r.handle == p_handle);
		}

		internal static void AddInvoke(MonoBehaviour p_owner, string p_method, float p_delay, float p_rate)
		{
			s_invokes.Add(new Invocation { owner = p_owner, method = p_method, time = Time.time + p_delay, rate = p_rate });
		}

		static void StepRoutines(bool p_endOfFrame)
		{
			foreach (Routine routine in s_routines.ToArray()) {
				if (!s_routines.Contains(routine)) {
					continue;
				}
				if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) {
					s_routines.Remove(routine);
				} else if (routine.endOfFrame == p_endOfFrame && (p_endOfFrame ||
				           (routine.frame != s_frame && Time.time >= routine.waitUntil))) {
					Step(routine);
				}
			}
		}

		static void Step(Routine p_routine)
		{
			p_routine.frame = s_frame;
			p_routine.endOfFrame = false;
			p_routine.waitUntil = 0.0f;
			bool more = false;
			try {
				more = p_routine.body.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			if (!more) {
				s_routines.Remove(p_routine);
			} else if (p_routine.body.Current is WaitForSeconds wait) {
				p_routine.waitUntil = Time.time + wait.m_seconds;
			} else if (p_routine.body.Current is WaitForEndOfFrame) {
				p_routine.endOfFrame = true;
			}
		}

		/// <summary>
		/// A press that begins on a collider sends OnMouseDown to that object's behaviours,
		/// OnMouseDrag while it is held, and OnMouseUp when it ends.
		/// </summary>
		static void MouseEvents()
		{
			// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent, to the collider hit by the
			// press; Unity also sends OnMouseEnter, OnMouseOver, OnMouseExit and
			// OnMouseUpAsButton.
			if (Input.s_pressed) {
				s_pressed = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider;
				SendAll(s_pressed, "OnMouseDown", null);
			}
			if (Input.s_held) {
				SendAll(s_pressed, "OnMouseDrag", null);
			}
			if (Input.s_released) {
				SendAll(s_pressed, "OnMouseUp", null);
				s_pressed = null;
			}
		}

		internal static void SendAll(Component p_target, string p_method, object p_arg)
		{
			if (!p_target) {
				return;
			}
			foreach (Component component in p_target.gameObject.m_components.ToArray()) {
				if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled) {
					Send(behaviour, p_method, p_arg);
				}
			}
		}

		internal static void DestroyLater(Object p_obj)
		{
			s_toDestroy.Add(p_obj);
		}

		internal static void DestroyNow(Object p_obj)
		{
			if (!p_obj) {
				return;
			}
			// Destroyed behaviours are sent no OnDisable or OnDestroy, unlike Unity, which calls
			// OnDestroy on them.
			p_obj.m_destroyed = true;
			if (p_obj is GameObject go) {
				foreach (Transform child in go.transform) {
					DestroyNow(child.gameObject);
				}
				go.transform.SetParent(null, true);
				foreach (Component component in go.m_components) {
					component.m_destroyed = true;
				}
				s_objects.Remove(go);
			} else if (p_obj is Component component) {
				component.gameObject.m_components.Remove(component);
			}
		}
	}

	public class Object
	{
		string m_name;
		internal bool m_destroyed = false;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>
		/// Unity's null: a destroyed object equals null and is false.
		/// </summary>
		static bool IsNull(Object p_obj)
		{
			return ReferenceEquals(p_obj, null) || p_obj.m_destroyed;
		}

		public static implicit operator bool(Object p_obj)
		{
			return !IsNull(p_obj);
		}

		public static bool operator ==(Object p_a, Object p_b)
		{
			if (IsNull(p_a) || IsNull(p_b)) {
				return IsNull(p_a) && IsNull(p_b);
			}
			return ReferenceEquals(p_a, p_b);
		}

		public static bool operator !=(Object p_a, Object p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			return this == (p_other as Object);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Gives the bare name; Unity's Object.ToString adds the type in parentheses after it.
			return name;
		}

		public static void Destroy(Object p_obj)
		{
			Engine.DestroyLater(p_obj);
		}

		public static void DestroyImmediate(Object p_obj)
		{
			Engine.DestroyNow(p_obj);
		}

		public static GameObject Instantiate(GameObject p_original)
		{
			return Instantiate(p_original, p_original.transform.position, p_original.transform.rotation);
		}

		/// <summary>
		/// Copies the object (its components and children) into the running scene and wakes the
		/// copy.
		/// </summary>
		public static GameObject Instantiate(GameObject p_original, Vector3 p_position, Quaternion p_rotation)
		{
			GameObject copy = GameObject.Copy(p_original, null);
			copy.name = p_original.name + "(Clone)";
			copy.transform.position = p_position;
			copy.transform.rotation = p_rotation;
			if (Engine.isStarted) {
				copy.WakeAll();
			}
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.s_objects) {
				if (go.inScene && go.activeInHierarchy && go.GetComponent<T>() != null) {
					return go.GetComponent<T>();
				}
			}
			return null;
		}

		/// <summary>
		/// This engine runs one scene and never unloads it, so every object already stays.
		/// </summary>
		public static void DontDestroyOnLoad(Object p_obj)
		{
		}
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_isPrefab = false;
		bool m_active = true;
		Transform m_transform;

		/// <summary>
		/// Any string is taken as a tag; Unity throws when a tag that is not defined in the project
		/// is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string p_name)
		{
			name = p_name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get { return m_active && (!m_transform.parent || m_transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool inScene
		{
			get { return !m_destroyed && !m_transform.root.gameObject.m_isPrefab; }
		}

		public void SetActive(bool p_active)
		{
			// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
			m_active = p_active;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_components) {
				if (component is T found) {
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Once the scene runs, an added behaviour wakes at once.
		/// </summary>
		public Component AddComponent(Type p_type)
		{
			Component component = (Component)Activator.CreateInstance(p_type);
			component.m_gameObject = this;
			m_components.Add(component);
			if (Engine.isStarted && inScene && component is MonoBehaviour behaviour) {
				Engine.Wake(behaviour);
			}
			return component;
		}

		internal static GameObject Copy(GameObject p_original, Transform p_parent)
		{
			GameObject copy = new GameObject(p_original.name);
			copy.tag = p_original.tag;
			copy.m_active = p_original.m_active;
			copy.transform.SetParent(p_parent, false);
			copy.transform.localPosition = p_original.transform.localPosition;
			copy.transform.localScale = p_original.transform.localScale;
			foreach (Component component in p_original.m_components) {
				if (!(component is Transform)) {
					// Each component is a shallow member copy, so its fields that point at objects
					// inside the original still point there; Unity's Instantiate repoints such
					// fields at the matching objects in the copy.
					copy.m_components.Add(component.CopyFor(copy));
				}
			}
			foreach (Transform child in p_original.transform) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		internal void WakeAll()
		{
			foreach (Component component in m_components.ToArray()) {
				if (component is MonoBehaviour behaviour) {
					Engine.Wake(behaviour);
				}
			}
			foreach (Transform child in transform) {
				child.gameObject.WakeAll();
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public bool CompareTag(string p_tag)
		{
			return m_gameObject.tag == p_tag;
		}

		internal virtual Component CopyFor(GameObject p_owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.m_gameObject = p_owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && !m_destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class Coroutine
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken = false;
		internal bool m_started = false;

		internal override Component CopyFor(GameObject p_owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyFor(p_owner);
			copy.m_awoken = false;
			copy.m_started = false;
			return copy;
		}

		public Coroutine StartCoroutine(IEnumerator p_routine)
		{
			return Engine.StartRoutine(this, p_routine);
		}

		public Coroutine StartCoroutine(string p_methodName)
		{
			return Engine.StartRoutine(this, p_methodName);
		}

		public void StopCoroutine(Coroutine p_routine)
		{
			Engine.StopRoutine(p_routine);
		}

		public void Invoke(string p_methodName, float p_time)
		{
			Engine.AddInvoke(this, p_methodName, p_time, 0.0f);
		}

		public void InvokeRepeating(string p_methodName, float p_time, float p_repeatRate)
		{
			Engine.AddInvoke(this, p_methodName, p_time, p_repeatRate);
		}

		public static void print(object p_message)
		{
			Debug.Log(p_message);
		}
	}

	/// <summary>
	/// Position is the parent's position plus the local position; no rotation or scale enters
	/// that sum.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform m_parent;
		List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return m_parent ? m_parent.position + localPosition : localPosition; }
			set { localPosition = m_parent ? value - m_parent.position : value; }
		}

		public Transform parent { get { return m_parent; } }

		public Transform root { get { return m_parent ? m_parent.root : this; } }

		public int childCount { get { return m_children.Count; } }

		public void SetParent(Transform p_parent, bool p_worldPositionStays)
		{
			Vector3 world = position;
			if (!ReferenceEquals(m_parent, null)) {
				m_parent.m_children.Remove(this);
			}
			m_parent = p_parent;
			if (!ReferenceEquals(p_parent, null)) {
				p_parent.m_children.Add(this);
			}
			if (p_worldPositionStays) {
				position = world;
			}
		}

		/// <summary>
		/// Only direct children match, by exact name; Unity's Transform.Find also takes a
		/// slash-separated path to deeper children.
		/// </summary>
		public Transform Find(string p_name)
		{
			foreach (Transform child in m_children) {
				if (child.name == p_name) {
					return child;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}
}
