// Stand-in for the Unity player loop (no Unity counterpart): EngineHost runs frames on a fixed clock, the MonoBehaviour life cycle,
// coroutines, Invoke, end-of-frame destruction, scene loads, copies (Instantiate) and components filled the way a prefab holds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Anything active that is still working (a tween, a request in flight) keeps EngineHost from being idle.
	public interface IStandInBusy { bool IsBusy { get; } }

	public static class EngineHost
	{
		public static float FrameStep = 1f / 30f;
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		internal static double s_time, s_realTime;
		internal static int s_frame;
		internal static string s_sceneName = "";
		internal static List<WWW> s_requests = new List<WWW>();

		static bool s_inFrame, s_endPhase;
		static string s_pendingScene;
		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_routines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_timedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Assembly s_stubs = typeof(Object).Assembly;
		static Assembly s_game;
		static readonly Dictionary<ValueTuple<Type, string, bool>, MethodInfo> s_methods = new Dictionary<ValueTuple<Type, string, bool>, MethodInfo>();
		static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		const int FillDepth = 4;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public float repeat;
			public bool cancelled;
		}

		// ---- driving ----

		// The key released during the next frame (Input.GetKeyUp), given by the host; null: none.
		public static string KeyUp;
		// The fingers on the screen during the next frames (Input.touches), given by the host; null: none.
		public static Touch[] Touches;

		// The text of the GUI button pressed in the next OnGUI pass, given by the host; null: none. GUI.Button with that text
		// answers true once (PressedGuiButton turns true); a press no button takes is dropped at the end of the pass.
		public static string GuiPress;
		public static bool PressedGuiButton;
		// The texts of the GUI buttons drawn in the last OnGUI pass.
		public static readonly List<string> GuiButtons = new List<string>();

		internal static bool TakeGuiPress(string text)
		{
			if (s_inFrame) GuiButtons.Add(text);
			if (GuiPress == null || text != GuiPress) return false;
			GuiPress = null;
			PressedGuiButton = true;
			return true;
		}

		// What the device does between frames, done at the start of the next one: a plugin's answer, the app paused and resumed.
		static readonly List<Action> s_device = new List<Action>();

		internal static void Later(Action action) { s_device.Add(action); }

		public static void RunFrame()
		{
			Action[] device = s_device.ToArray();
			s_device.Clear();
			foreach (Action a in device) a();
			foreach (WWW w in s_requests.ToArray()) w.Complete();
			s_requests.Clear();
			s_inFrame = true;
			try
			{
				foreach (MonoBehaviour b in s_behaviours.ToArray())
				{
					if (b.m_started || b.m_destroyed || !b.m_awoken || !b.isActiveAndEnabled) continue;
					b.m_started = true;
					CallLife(b, "Start");
				}
				foreach (MonoBehaviour b in s_behaviours.ToArray())
					if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) CallLife(b, "Update");
				ResumeRoutines(false);
				RunInvokes();
				foreach (MonoBehaviour b in s_behaviours.ToArray())
					if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) CallLife(b, "LateUpdate");
				// The immediate-mode GUI pass (one event a frame).
				GuiButtons.Clear();
				foreach (MonoBehaviour b in s_behaviours.ToArray())
					if (b.m_started && !b.m_destroyed && b.isActiveAndEnabled) CallLife(b, "OnGUI");
				GuiPress = null;
				s_endPhase = true;
				ResumeRoutines(true);
				s_endPhase = false;
				ProcessDestroys();
				s_behaviours.RemoveAll(b => b.m_destroyed);
			}
			finally
			{
				s_inFrame = false;
				s_endPhase = false;
			}
			if (s_pendingScene != null)
			{
				string scene = s_pendingScene;
				s_pendingScene = null;
				DoLoadScene(scene);
			}
			KeyUp = null;
			s_frame++;
			s_time += FrameStep * Time.timeScale;
			s_realTime += FrameStep;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		public static bool RunUntilIdle(int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				RunFrame();
				if (IsIdle) return true;
			}
			return IsIdle;
		}

		// Nothing waits on time, a request, a nested routine, an Invoke, a Start, a destroy or a scene load, and no active IStandInBusy is busy.
		// Routines that yield null every frame and InvokeRepeating may run forever and do not count.
		public static bool IsIdle
		{
			get
			{
				if (s_pendingScene != null || s_destroyQueue.Count > 0 || s_timedDestroys.Count > 0 || s_device.Count > 0) return false;
				foreach (WWW w in s_requests) if (w.IsBusy) return false;
				foreach (Coroutine c in s_routines)
				{
					if (c.m_done || c.m_owner.m_destroyed) continue;
					if (c.m_wait is WaitForSeconds || c.m_wait is WWW || c.m_inner != null) return false;
				}
				foreach (InvokeEntry e in s_invokes)
					if (!e.cancelled && e.repeat <= 0f && !e.owner.m_destroyed) return false;
				foreach (MonoBehaviour b in s_behaviours)
					if (!b.m_started && !b.m_destroyed && b.m_awoken && b.isActiveAndEnabled) return false;
				foreach (GameObject go in ActiveSceneObjects())
					foreach (Component c in go.m_components)
					{
						IStandInBusy busy = c as IStandInBusy;
						if (busy == null || c.m_destroyed) continue;
						Behaviour bh = c as Behaviour;
						if (bh != null && !bh.enabled) continue;
						if (busy.IsBusy) return false;
					}
				return true;
			}
		}

		public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

		// The component class a prefab (by its Resources path) holds, where callers ask it for a base class.
		public static readonly Dictionary<string, Type> PrefabHolds = new Dictionary<string, Type>();
		// The length a scene or prefab gives a serialized array or list ("Class.field"); its elements are filled as single fields are.
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		// The value a scene or prefab gives a field of each element of such an array ("Class.field.member": one value an element;
		// a single component field's object is its one element).
		public static readonly Dictionary<string, object[]> ElementValues = new Dictionary<string, object[]>();
		// The method an animation clip's event calls at the clip's end, by clip name (Animation.Play; Animator.Play and SetTrigger by state or trigger name).
		public static readonly Dictionary<string, string> ClipEvents = new Dictionary<string, string>();
		// The prefab objects (by name) that hold an Animator: its entry state plays when the object's first script wakes.
		public static readonly HashSet<string> Animators = new HashSet<string>();
		// A field ("Class.field") that a prefab puts on the object of another field of the same class ("otherField"), or on a
		// named child below it ("otherField/Child").
		public static readonly Dictionary<string, string> SameObjects = new Dictionary<string, string>();
		// The children a prefab puts under a field's object ("Class.field"): how many, and the component each holds (null: none).
		public static readonly Dictionary<string, KeyValuePair<int, Type>> Children = new Dictionary<string, KeyValuePair<int, Type>>();
		// The holder's methods a prefab wires to a field's control ("Class.field": one a control, ',' between array elements):
		// a button's onClick (a GameObject field is a button), a slider's, toggle's or input's onChange.
		public static readonly Dictionary<string, string> Wired = new Dictionary<string, string>();
		// A component field ("Class.field") that a prefab puts under an object of its own (named), not straight under the holder.
		public static readonly Dictionary<string, string> NestedObjects = new Dictionary<string, string>();
		// A component field ("Class.field") that a prefab leaves empty: it refers to a holder above or stays null.
		public static readonly HashSet<string> EmptyFields = new HashSet<string>();
		// Where a prefab places a field's object ("Class.field"), in its parent (a new child is at the parent's origin).
		public static readonly Dictionary<string, Vector3> Positions = new Dictionary<string, Vector3>();
		// A field's object ("Class.field") that a prefab keeps hidden until the game shows it.
		public static readonly HashSet<string> HiddenFields = new HashSet<string>();
		// The subclass a scene or prefab puts in a component field ("Class.field") declared as a base class; for a
		// GameObject field (a prefab the holder instantiates), the component that object holds.
		public static readonly Dictionary<string, Type> FieldHolds = new Dictionary<string, Type>();

		public static IEnumerable<GameObject> Roots { get { return s_roots.FindAll(g => !g.m_destroyed); } }

		// Destroys everything, forgets scenes, prefs, loaded resources and the clock; dataPath becomes Application.persistentDataPath (null: the setting).
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in s_roots.ToArray()) DestroyNow(go);
			// Requests in flight are let finish first, so the server has handled each of them before a new start.
			foreach (WWW w in s_requests.ToArray()) { w.Complete(); w.Dispose(); }
			Resources.Forget();
			s_roots.Clear();
			s_behaviours.Clear();
			s_routines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_timedDestroys.Clear();
			s_requests.Clear();
			s_device.Clear();
			s_scenes.Clear();
			s_sceneName = "";
			s_pendingScene = null;
			s_time = 0;
			s_realTime = 0;
			s_frame = 0;
			Time.timeScale = 1f;
			OpenedUrls.Clear();
			QuitRequested = false;
			Application.SetDataPath(dataPath);
			PlayerPrefs.Forget();
		}

		// ---- scene ----

		// The scene is loaded at the end of the frame, or of the next one when asked between frames (a tap's handler goes on
		// in the old scene), as Unity loads it in the next frame.
		internal static void LoadScene(string name)
		{
			s_pendingScene = name;
		}

		static void DoLoadScene(string name)
		{
			Action build;
			if (!s_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_roots.ToArray())
				if (!go.m_keep) DestroyNow(go);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_sceneName = name;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }

		internal static void Unlink(Transform t)
		{
			if (t.m_parent != null) t.m_parent.m_children.Remove(t);
			else s_roots.Remove(t.m_go);
			t.m_parent = null;
		}

		internal static List<GameObject> SceneRoots() { return s_roots.FindAll(g => !g.m_destroyed); }

		internal static List<GameObject> ActiveSceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_roots.ToArray()) Collect(go, list, true);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list, bool activeOnly)
		{
			if (go.m_destroyed || (activeOnly && !go.m_activeSelf)) return;
			list.Add(go);
			foreach (Transform c in go.m_transform.m_children.ToArray()) Collect(c.m_go, list, activeOnly);
		}

		// ---- life cycle ----

		// Lookups from the game's code (assembly "Game", or a reflection frame calling it) may create what a stand-in prefab lacks;
		// the stand-ins, the host and tests only look.
		internal static bool FromGame(Assembly caller)
		{
			if (caller == s_game || caller == typeof(object).Assembly) return true;
			if (s_game != null || caller == s_stubs || caller.GetName().Name != "Game") return false;
			s_game = caller;
			return true;
		}

		// [RequireComponent] types the object lacks are added (and woken) first, as Unity does.
		internal static void AddRequired(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && go.FindComponent(t, false) == null && CanCreate(t)) Wake(Attach(go, t));
		}

		internal static Component Attach(GameObject go, Type type)
		{
			Component c = NewComponent(type);
			c.m_go = go;
			go.m_components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) s_behaviours.Add(b);
			return c;
		}

		// A script class without a parameterless constructor is made without running its own constructors (as the engine
		// makes it); its base classes' parameterless constructors run.
		static Component NewComponent(Type type)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(type, true);
			object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Type t = type.BaseType;
			while (t.GetConstructor(any, null, Type.EmptyTypes, null) == null) t = t.BaseType;
			t.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
			return (Component)c;
		}

		// Awake and OnEnable for a new component, if its object is active.
		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && c.m_go.m_wasActive) Activate(b);
		}

		static void Activate(MonoBehaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				CallLife(b, "Awake");
			}
			if (b.m_destroyed || !b.m_enabled || b.m_enableCalled || !b.m_go.m_wasActive) return;
			b.m_enableCalled = true;
			CallLife(b, "OnEnable");
			if (b.m_go.m_standIn && Animators.Contains(b.m_go.name) && b.m_go.FindComponent(typeof(Animator), false) == null)
				((Animator)b.m_go.FindComponent(typeof(Animator), true)).Play(b.m_go.name);
		}

		static void Deactivate(MonoBehaviour b)
		{
			if (!b.m_enableCalled) return;
			b.m_enableCalled = false;
			CallLife(b, "OnDisable");
		}

		// Called whenever something may have changed activeInHierarchy below go.
		internal static void RefreshActive(GameObject go)
		{
			if (go.m_destroyed) return;
			bool now = go.activeInHierarchy;
			if (now == go.m_wasActive) return;
			go.m_wasActive = now;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_destroyed) continue;
				if (now) Activate(b);
				else
				{
					Deactivate(b);
					StopRoutines(b, r => true);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) RefreshActive(child.m_go);
		}

		internal static void EnabledChanged(Behaviour bh)
		{
			MonoBehaviour b = bh as MonoBehaviour;
			if (b == null || b.m_go == null || !b.m_go.m_wasActive || !b.m_awoken || b.m_destroyed) return;
			if (b.m_enabled) Activate(b);
			else Deactivate(b);
		}

		static void CallLife(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, false);
			if (m == null) return;
			IEnumerator routine = Call(m, b, null) as IEnumerator;
			if (routine != null) StartRoutine(b, routine, null);
		}

		// The method Unity would find by name: declared on the script's classes, any access; with a parameter only if allowed.
		static MethodInfo FindMethod(Type type, string name, bool oneParam)
		{
			ValueTuple<Type, string, bool> key = ValueTuple.Create(type, name, oneParam);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 || (oneParam && n == 1)) { found = m; break; }
				}
			s_methods[key] = found;
			return found;
		}

		static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// OnApplicationPause to every active script: the app went to the background (true) or came back (false).
		internal static void SendPause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
			{
				MethodInfo m = b.m_destroyed || !b.isActiveAndEnabled ? null : FindMethod(b.GetType(), "OnApplicationPause", true);
				if (m != null) Call(m, b, m.GetParameters().Length == 1 ? new object[] { paused } : null);
			}
		}

		internal static object CallNamed(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value != null);
			return m == null ? null : Call(m, b, m.GetParameters().Length == 1 ? new object[] { value } : null);
		}

		// SendMessage: every script of go that has the method; a returned IEnumerator runs as a coroutine.
		internal static bool Deliver(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_destroyed) continue;
				MethodInfo m = FindMethod(b.GetType(), name, true);
				if (m == null) continue;
				any = true;
				IEnumerator routine = Call(m, b, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
				if (routine != null) StartRoutine(b, routine, null);
			}
			return any;
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator routine, string name)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (b.m_destroyed || !b.m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = b;
			c.m_routine = routine;
			c.m_name = name;
			s_routines.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next yield and records what it waits for; a nested routine that is already over does not hold it.
		static void Step(Coroutine c)
		{
			while (true)
			{
				bool more = false;
				try { more = c.m_routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); }
				if (c.m_done) return;
				if (!more)
				{
					c.m_done = true;
					// a routine waiting for this one goes on at once, as in Unity
					foreach (Coroutine w in s_routines.ToArray())
						if (w.m_inner == c && !w.m_done) Step(w);
					return;
				}
				object y = c.m_routine.Current;
				c.m_wait = y;
				c.m_inner = null;
				c.m_readyFrame = s_inFrame ? s_frame + 1 : s_frame;
				if (y is WaitForSeconds) c.m_until = s_time + ((WaitForSeconds)y).m_seconds;
				else if (y is WaitForEndOfFrame) c.m_readyFrame = s_inFrame && s_endPhase ? s_frame + 1 : s_frame;
				else if (y is Coroutine) c.m_inner = (Coroutine)y;
				else if (y is IEnumerator) c.m_inner = StartRoutine(c.m_owner, (IEnumerator)y, null);
				if (c.m_inner == null || !c.m_inner.m_done) return;
			}
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_routines.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed) { c.m_done = true; continue; }
				if ((c.m_wait is WaitForEndOfFrame) != endOfFrame || s_frame < c.m_readyFrame) continue;
				if (c.m_wait is WaitForSeconds && s_time < c.m_until) continue;
				if (c.m_wait is WWW && !((WWW)c.m_wait).isDone) continue;
				if (c.m_inner != null && !c.m_inner.m_done) continue;
				Step(c);
			}
			s_routines.RemoveAll(c => c.m_done);
		}

		internal static void StopRoutines(MonoBehaviour b, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_routines)
				if (c.m_owner == (object)b && !c.m_done && match(c)) c.m_done = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = b;
			e.method = method;
			e.due = s_time + time;
			e.repeat = repeat;
			s_invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour b, string method)
		{
			foreach (InvokeEntry e in s_invokes)
				if (e.owner == (object)b && (method == null || e.method == method)) e.cancelled = true;
			s_invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.cancelled || e.owner.m_destroyed) { e.cancelled = true; continue; }
				if (s_time < e.due) continue;
				if (e.repeat > 0f) e.due += e.repeat;
				else e.cancelled = true;
				MethodInfo m = FindMethod(e.owner.GetType(), e.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else Call(m, e.owner, null);
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) s_timedDestroys.Add(new KeyValuePair<Object, double>(obj, s_time + t));
			else if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int i = s_timedDestroys.Count - 1; i >= 0; i--)
				if (s_time >= s_timedDestroys[i].Value)
				{
					s_destroyQueue.Add(s_timedDestroys[i].Key);
					s_timedDestroys.RemoveAt(i);
				}
			while (s_destroyQueue.Count > 0)
			{
				Object[] list = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				Unlink(go.m_transform);
				Teardown(go);
			}
			else if (comp != null)
			{
				if (comp is Transform) return;
				TeardownComponent(comp);
				comp.m_go.m_components.Remove(comp);
			}
			else obj.m_destroyed = true;
		}

		static void Teardown(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) TeardownComponent(c);
			foreach (Transform child in go.m_transform.m_children.ToArray()) Teardown(child.m_go);
			go.m_wasActive = false;
			go.m_destroyed = true;
		}

		static void TeardownComponent(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Deactivate(b);
				StopRoutines(b, r => true);
				CancelInvokes(b, null);
				if (b.m_awoken) CallLife(b, "OnDestroy");
			}
			c.m_destroyed = true;
		}

		// ---- copies (Instantiate) ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).m_go;
			if (src == null)
			{
				Object asset = (Object)s_memberwise.Invoke(original, null);
				asset.m_id = Object.NewId();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject copy = CopyTree(src, null, map, sources);
			copy.name = src.name + "(Clone)";
			foreach (Component s in sources) CopyFields(s, (Component)map[s], map);
			copy.m_transform.localPosition = place ? position : src.m_transform.position;
			copy.m_transform.localRotation = place ? rotation : src.m_transform.rotation;
			AddRoot(copy);
			RefreshActive(copy);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, GameObject.Placement.Detached);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			dst.m_standIn = src.m_standIn;
			dst.m_holds = src.m_holds;
			dst.m_prefabRoot = src.m_prefabRoot;
			map[src] = dst;
			map[src.m_transform] = dst.m_transform;
			Transform st = src.m_transform, dt = dst.m_transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			if (parent != null)
			{
				dt.m_parent = parent;
				parent.m_children.Add(dt);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				map[c] = Attach(dst, c.GetType());
				sources.Add(c);
			}
			foreach (Transform child in st.m_children)
				if (!child.m_go.m_destroyed) CopyTree(child.m_go, dt, map, sources);
			return dst;
		}

		// Stand-in classes are copied whole; the game's classes as Unity serialises them (public or [SerializeField] fields), the rest
		// keeps its initial value. References into the copied tree point at the copies; arrays, lists and [Serializable] objects are copied.
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_enabled = sb.m_enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool stub = t.Assembly == s_stubs;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral || (!stub && !IsSerializedField(f))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			Type t = v.GetType();
			if (v is Object || t.IsValueType || v is string || v is Delegate) return v;
			// A wired handler inside the copied tree is the copy's.
			EventDelegate call = v as EventDelegate;
			if (call != null && call.target != null && map.TryGetValue(call.target, out done)) return new EventDelegate((MonoBehaviour)done, call.methodName);
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v) n.Add(CopyValue(e, map));
				return n;
			}
			if (IsSerializableClass(t))
			{
				object n = s_memberwise.Invoke(v, null);
				map[v] = n;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(Declared))
						if (!f.IsLiteral && !f.IsNotSerialized) f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool collection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return collection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return collection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Assembly == s_stubs) return true;
			return IsSerializableClass(t);
		}

		static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		// ---- components as a prefab or scene holds them ----

		internal static bool CanCreate(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(Transform)
				&& (typeof(MonoBehaviour).IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
		}

		// Creates the component and, before its Awake, fills the game's null serialized fields: GameObject, Transform and component
		// fields with new child objects named after the field, arrays and lists as long as ArrayLengths says (else empty),
		// strings "", [Serializable] objects new.
		public static Component AddFilledComponent(GameObject go, Type t) { return AddFilled(go, t, 0); }

		static Component AddFilled(GameObject go, Type type, int depth, Action<Component> preset = null)
		{
			AddRequired(go, type);
			Component c = Attach(go, type);
			if (depth < FillDepth) Fill(c, depth);
			if (preset != null) preset(c);
			Wake(c);
			return c;
		}

		static void Fill(Component c, int depth)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != s_stubs; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (!IsSerializedField(f)) continue;
					object cur = f.GetValue(c);
					if (cur != null && !(cur is Object && (Object)cur == null)) continue;
					Type ft = f.FieldType;
					Type held;
					if (!FieldHolds.TryGetValue(f.DeclaringType.Name + "." + f.Name, out held)) held = null;
					else if (ft != typeof(GameObject)) ft = held;
					object v = null;
					if (ft == typeof(GameObject)) { GameObject g = FieldObject(c, f); if (held != null) AddFilled(g, held, depth + 1, e => SetElementValues(e, f, 0)); v = g; }
					else if (ft == typeof(Transform)) v = FieldObject(c, f).m_transform;
					else if (typeof(Component).IsAssignableFrom(ft)) { v = Above(c, ft); if (v == null && CanCreate(ft) && !EmptyFields.Contains(f.DeclaringType.Name + "." + f.Name)) v = AddFilled(FieldObject(c, f), ft, depth + 1, e => SetElementValues(e, f, 0)); }
					else if (ft.IsArray) v = FilledArray(c, f, depth);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft, FilledArray(c, f, depth));
					else if (ft == typeof(string)) v = "";
					else if (IsSerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
					if (v != null) f.SetValue(c, v);
					if (v != null) AddChildren(c, f, v, depth);
				}
		}

		// The children a prefab holds under the field's object, and the holder's methods wired to its controls.
		static void AddChildren(Component c, FieldInfo f, object v, int depth)
		{
			string key = f.DeclaringType.Name + "." + f.Name;
			KeyValuePair<int, Type> children;
			GameObject go = v is Component ? ((Component)v).m_go : v as GameObject;
			if (HiddenFields.Contains(key))
				foreach (object e in v as IList ?? new object[] { v }) (e is Component ? ((Component)e).m_go : (GameObject)e).SetActive(false);
			Vector3 position;
			if (go != null && Positions.TryGetValue(key, out position)) go.m_transform.localPosition = position;
			if (go != null && Children.TryGetValue(key, out children))
				for (int i = 0; i < children.Key; i++)
				{
					GameObject child = NewChild(go, f.Name + i);
					if (children.Value != null) AddFilled(child, children.Value, depth + 1);
				}
			// An input field shows its text on its own label (NGUI's input widget: the UIInput and a child label).
			UIInput input = v as UIInput;
			if (input != null && input.label == null) input.label = (UILabel)AddFilledComponent(NewChild(go, "Label"), typeof(UILabel));
			string methods;
			if (!Wired.TryGetValue(key, out methods) || !(c is MonoBehaviour)) return;
			IList controls = v as IList ?? new object[] { v };
			string[] names = methods.Split(',');
			for (int i = 0; i < names.Length && i < controls.Count; i++)
			{
				if (controls[i] == null) continue;
				object control = Control(controls[i]);
				EventDelegate call = new EventDelegate(Receiver((MonoBehaviour)c, names[i]), names[i]);
				if (control is UIButton) ((UIButton)control).onClick.Add(call);
				else if (control is UIProgressBar) ((UIProgressBar)control).onChange.Add(call);
				else if (control is UIToggle) ((UIToggle)control).onChange.Add(call);
				else if (control is UIInput) ((UIInput)control).onChange.Add(call);
			}
		}

		// The script a wired control calls: the holder, or the nearest one above it that has the method (a card's play button
		// plays the card).
		static MonoBehaviour Receiver(MonoBehaviour holder, string method)
		{
			for (Transform t = holder.m_go.m_transform; t != null; t = t.m_parent)
				foreach (Component k in t.m_go.m_components)
					if (k is MonoBehaviour && FindMethod(k.GetType(), method, false) != null) return (MonoBehaviour)k;
			return holder;
		}

		// A field's control: a slider, toggle, input or button itself; any other object is a button (its UIButton).
		static object Control(object field)
		{
			if (field is UIButton || field is UIProgressBar || field is UIToggle || field is UIInput) return field;
			GameObject go = field is Component ? ((Component)field).m_go : (GameObject)field;
			return go.FindComponent(typeof(UIButton), false) ?? AddFilledComponent(go, typeof(UIButton));
		}

		static Array FilledArray(Component c, FieldInfo f, int depth)
		{
			Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			int n;
			if (!ArrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n)) n = 0;
			Array a = Array.CreateInstance(et, n);
			for (int i = 0; i < n; i++)
			{
				if (et == typeof(GameObject)) a.SetValue(NewChild(c.m_go, f.Name + i), i);
				else if (CanCreate(et)) { int k = i; a.SetValue(AddFilled(NewChild(c.m_go, f.Name + i), et, depth + 1, e => SetElementValues(e, f, k)), i); }
			}
			return a;
		}

		// The values a prefab gives a field of each element of a serialized array (or list): ElementValues["Class.field.member"][i].
		static void SetElementValues(Component e, FieldInfo array, int i)
		{
			string prefix = array.DeclaringType.Name + "." + array.Name + ".";
			foreach (KeyValuePair<string, object[]> v in ElementValues)
			{
				if (!v.Key.StartsWith(prefix) || i >= v.Value.Length) continue;
				string member = v.Key.Substring(prefix.Length);
				FieldInfo m = e.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) m.SetValue(e, v.Value[i]);
				else if (member == "name") e.m_go.name = (string)v.Value[i];
			}
		}

		// A field of a game class that one of the object's parents holds refers to that one, as a prefab's reference up its tree does
		// (not past the prefab's root: a prefab refers to nothing outside it).
		static Component Above(Component self, Type ft)
		{
			if (ft.Assembly == s_stubs) return null;
			for (Transform t = self.m_go.m_transform; t != null; t = t.m_go.m_prefabRoot ? null : t.m_parent)
				foreach (Component k in t.m_go.m_components)
					if (k != self && ft.IsInstanceOfType(k)) return k;
			return null;
		}

		// The object a component field's component goes on: another field's object where SameObjects says so, else a new
		// child named after the field. NGUI's UIWrapContent and UICenterOnChild work only under a UIScrollView, so a prefab
		// that holds one holds a scroll view above it.
		static GameObject FieldObject(Component c, FieldInfo f)
		{
			string other;
			if (SameObjects.TryGetValue(f.DeclaringType.Name + "." + f.Name, out other))
			{
				string[] path = other.Split('/');
				FieldInfo of = f.DeclaringType.GetField(path[0], Declared);
				object held = of != null ? of.GetValue(c) : null;
				GameObject go = held is Component ? ((Component)held).m_go : held as GameObject;
				for (int i = 1; go != null && i < path.Length; i++) go = NamedChild(go, path[i]);
				if (go != null) return go;
			}
			GameObject parent = c.m_go;
			string holder;
			if (NestedObjects.TryGetValue(f.DeclaringType.Name + "." + f.Name, out holder)) parent = NamedChild(parent, holder);
			if ((f.FieldType == typeof(UIWrapContent) || f.FieldType == typeof(UICenterOnChild)) && NGUITools.FindInParents<UIScrollView>(parent) == null)
			{
				parent = NewChild(parent, f.Name + "ScrollView");
				AddFilled(parent, typeof(UIScrollView), FillDepth);
			}
			return NamedChild(parent, f.Name);
		}

		// The prefab's child of that name: one already made for another field, or a new one.
		static GameObject NamedChild(GameObject parent, string name)
		{
			foreach (Transform t in parent.m_transform.m_children)
				if (t.m_go.m_standIn && t.name == name) return t.m_go;
			return NewChild(parent, name);
		}

		internal static GameObject NewChild(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.m_standIn = true;
			go.m_transform.SetParent(parent.m_transform, false);
			return go;
		}
	}
}
