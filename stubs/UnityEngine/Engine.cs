// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// The player loop: scene objects, messages, frames, invokes, coroutines, destruction and scene loading.
// Engine is the stand-in's own entry point for the program that plays the part of the Unity player; it is not
// a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by this fixed 0.05 seconds, whereas Unity's
		/// Time.deltaTime follows the real length of each frame.
		/// </summary>
		public const float FrameTime = 0.05f;

		private static List<GameObject> sObjects = new List<GameObject>();
		private static Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		private static string sPendingScene;
		private static AsyncOperation sPendingOperation;
		private static List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		private static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		private static List<Coroutine> sCoroutines = new List<Coroutine>();
		private static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		private static Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
		private static GameObject sMouseOver, sMouseDown;
		private static HashSet<long> sContacts = new HashSet<long>();

		private class InvokeEntry
		{
			public MonoBehaviour mTarget;
			public string mMethod;
			public float mTime;
			public float mRepeat;
		}

		// While set, new GameObjects are prefab templates: outside the scene, not found, not updated, not awoken.
		public static bool BuildingPrefabs { get; set; }

		public static string SceneName { get; private set; }
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action builder) { sScenes[name] = builder; }

		// The live scene objects, in the order they were made.
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(sObjects.Count);
			foreach (GameObject go in sObjects)
			{
				if (!go.mDestroyed)
				{
					list.Add(go);
				}
			}
			return list;
		}

		// Forgets every object, scene, timer and input state (for tests).
		public static void Reset()
		{
			foreach (GameObject go in sObjects)
			{
				go.OnDestroyed();
			}
			sObjects.Clear();
			sDestroyQueue.Clear();
			sInvokes.Clear();
			sCoroutines.Clear();
			sContacts.Clear();
			sPendingScene = null;
			sPendingOperation = null;
			sMouseOver = sMouseDown = null;
			SceneName = null;
			FrameCount = 0;
			QuitRequested = false;
			BuildingPrefabs = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			AudioListener.volume = 1;
		}

		// Loads a scene now: every object not kept with DontDestroyOnLoad goes, then the scene's builder runs.
		public static void LoadScene(string name)
		{
			Action builder;
			if (!sScenes.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (!go.mDestroyed && !go.transform.root.mGameObject.mDontDestroy)
				{
					DestroyNow(go);
				}
			}
			sObjects.RemoveAll(delegate(GameObject go) { return go.mDestroyed; });
			SceneName = name;
			builder();
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			sPendingScene = name;
			sPendingOperation = op;
		}

		internal static void Register(GameObject go) { sObjects.Add(go); }

		internal static Type FindType(string name)
		{
			Type t;
			if (sTypes.TryGetValue(name, out t))
			{
				return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type found = a.GetType(name, false);
				if (found != null && typeof(Component).IsAssignableFrom(found))
				{
					t = found;
					break;
				}
			}
			if (t != null)
			{
				sTypes[name] = t;
			}
			return t;
		}

		// A method of that name declared by the type or a base type, at any access level.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo mi;
			if (sMethods.TryGetValue(key, out mi))
			{
				return mi;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						mi = m;
						break;
					}
				}
				if (mi != null)
				{
					break;
				}
			}
			sMethods[key] = mi;
			return mi;
		}

		internal static void ReportException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Console.Error.WriteLine("[exception] " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		// Calls the message on the behaviour if it has it; an exception is reported and the frame goes on.
		internal static bool Call(MonoBehaviour b, string message, object value)
		{
			MethodInfo mi = FindMethod(b.GetType(), message);
			if (mi == null)
			{
				return false;
			}
			try
			{
				ParameterInfo[] ps = mi.GetParameters();
				mi.Invoke(b, ps.Length == 0 ? null : new object[] { value });
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return true;
		}

		internal static bool Send(GameObject go, string message, object value)
		{
			bool found = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.mDestroyed)
				{
					found |= Call(b, message, value);
				}
			}
			return found;
		}

		internal static void Awake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.mAwoken)
			{
				b.mAwoken = true;
				Call(b, "Awake", null);
			}
		}

		internal static void AwakeObject(GameObject go)
		{
			if (go.mTemplate || !go.active)
			{
				return;
			}
			foreach (Component c in go.mComponents.ToArray())
			{
				Awake(c);
			}
		}

		internal static void AwakeTree(GameObject go)
		{
			AwakeObject(go);
			foreach (Transform child in go.transform.Children())
			{
				AwakeTree(child.gameObject);
			}
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.active)
				{
					foreach (Component c in go.mComponents)
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.enabled && !b.mDestroyed)
						{
							list.Add(b);
						}
					}
				}
			}
			return list;
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.mDestroyed && b.enabled && b.mGameObject.active)
				{
					if (message == "OnGUI")
					{
						GUI.BeginBehaviour();
					}
					Call(b, message, null);
				}
			}
		}

		// Runs one frame, in Unity's order.
		public static void Frame()
		{
			FrameCount++;
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				Awake(b);
			}
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.mStarted && !b.mDestroyed)
				{
					b.mStarted = true;
					Call(b, "Start", null);
				}
			}
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once per frame here, while Unity runs it zero or more
				// times a frame, as many as fixed timesteps have passed.
				Broadcast("FixedUpdate");
				Physics.SendTriggers(sContacts);
			}
			SendMouseEvents();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines();
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here; Unity calls it several times a frame, for
			// layout, repaint and each input event.
			Broadcast("OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			EndFrame();
		}

		private static void SendMouseEvents()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			if (cam != null)
			{
				RaycastHit info;
				if (Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition), out info, float.PositiveInfinity))
				{
					hit = info.collider.gameObject;
				}
			}
			if (sMouseOver != hit)
			{
				if (sMouseOver)
				{
					Send(sMouseOver, "OnMouseExit", null);
				}
				sMouseOver = hit;
				if (hit)
				{
					Send(hit, "OnMouseEnter", null);
				}
			}
			if (hit)
			{
				Send(hit, "OnMouseOver", null);
			}
			if (Input.GetMouseButtonDown(0))
			{
				sMouseDown = hit;
				if (hit)
				{
					Send(hit, "OnMouseDown", null);
				}
			}
			else if (Input.GetMouseButton(0) && sMouseDown)
			{
				Send(sMouseDown, "OnMouseDrag", null);
			}
			if (Input.GetMouseButtonUp(0) && sMouseDown)
			{
				GameObject down = sMouseDown;
				sMouseDown = null;
				Send(down, "OnMouseUp", null);
				if (down == hit)
				{
					Send(down, "OnMouseUpAsButton", null);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.mTarget = target;
			e.mMethod = method;
			e.mTime = Time.time + time;
			e.mRepeat = repeat;
			sInvokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			sInvokes.RemoveAll(delegate(InvokeEntry e) { return e.mTarget == target && e.mMethod == method; });
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (!sInvokes.Contains(e))
				{
					continue;
				}
				if (e.mTarget == null)
				{
					sInvokes.Remove(e);
					continue;
				}
				if (e.mTime > Time.time || !e.mTarget.mGameObject.active)
				{
					continue;
				}
				if (e.mRepeat > 0)
				{
					e.mTime += e.mRepeat;
				}
				else
				{
					sInvokes.Remove(e);
				}
				Call(e.mTarget, e.mMethod, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mRoutine = routine;
			Step(co);
			if (!co.mDone)
			{
				sCoroutines.Add(co);
			}
			return co;
		}

		private static void Step(Coroutine co)
		{
			try
			{
				if (co.mRoutine.MoveNext())
				{
					co.mWaitingFor = co.mRoutine.Current;
				}
				else
				{
					co.mDone = true;
				}
			}
			catch (Exception e)
			{
				co.mDone = true;
				ReportException(e);
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mOwner == null)
				{
					co.mDone = true;
				}
				// A coroutine whose object is inactive is only paused and goes on once the object
				// is active again, whereas Unity stops every coroutine of a deactivated object.
				if (co.mDone || !co.mOwner.mGameObject.active)
				{
					continue;
				}
				AsyncOperation op = co.mWaitingFor as AsyncOperation;
				Coroutine inner = co.mWaitingFor as Coroutine;
				if ((op != null && !op.isDone) || (inner != null && !inner.mDone))
				{
					continue;
				}
				Step(co);
			}
			sCoroutines.RemoveAll(delegate(Coroutine co) { return co.mDone; });
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		private static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> entry in sDestroyQueue.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					sDestroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			sObjects.RemoveAll(delegate(GameObject go) { return go.mDestroyed; });
			if (sPendingScene != null)
			{
				string scene = sPendingScene;
				AsyncOperation op = sPendingOperation;
				sPendingScene = null;
				sPendingOperation = null;
				LoadScene(scene);
				if (op != null)
				{
					op.mDone = true;
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.Children())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.mComponents.ToArray())
				{
					if (c is MonoBehaviour && !c.mDestroyed)
					{
						Call((MonoBehaviour)c, "OnDestroy", null);
					}
				}
				go.transform.Detach();
				go.OnDestroyed();
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform is silently ignored here; Unity refuses it and logs an
				// error.
				if (comp is Transform)
				{
					return;
				}
				if (comp is MonoBehaviour)
				{
					Call((MonoBehaviour)comp, "OnDestroy", null);
				}
				comp.mGameObject.mComponents.Remove(comp);
			}
			obj.OnDestroyed();
		}
	}

	// Instantiate: a deep copy of a GameObject tree, whose references inside the copied tree point to the copy.
	internal static class Cloner
	{
		public static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool prefabs = Engine.BuildingPrefabs;
			Engine.BuildingPrefabs = false;
			GameObject copy = CopyTree(original, null, map, pairs);
			Engine.BuildingPrefabs = prefabs;
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			Engine.AwakeTree(copy);
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.mActiveSelf = source.mActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform t = go.transform;
			if (parent != null)
			{
				t.parent = parent;
			}
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform || c.mDestroyed)
				{
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in source.transform.Children())
			{
				CopyTree(child.gameObject, t, map, pairs);
			}
			return go;
		}

		// Unity copies what it serializes: public fields of the game's classes; the stand-in's own components
		// copy all their state.
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Namespace == "UnityEngine";
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				bool engineLevel = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
					{
						continue;
					}
					// Private fields of the game's classes are never copied, even when marked
					// SerializeField, which Unity's Instantiate does copy.
					if (!engineType && !engineLevel && !f.IsPublic)
					{
						continue;
					}
					if (engineLevel && !engineType && (t == typeof(MonoBehaviour)))
					{
						continue;
					}
					f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
			Material m;
			Renderer r = to as Renderer;
			if (r != null && (m = r.sharedMaterial) != null)
			{
				// Each copied renderer gets its own new material here, while Unity's Instantiate
				// leaves the copy sharing the original's shared material.
				r.sharedMaterial = new Material(m);
			}
		}

		private static object Map(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = value as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Map(copy.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Map(item, map));
				}
				return copy;
			}
			return value;
		}
	}

	public class AsyncOperation
	{
		internal bool mDone;

		public bool isDone { get { return mDone; } }
	}
}
