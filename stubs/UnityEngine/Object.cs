// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// The object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model with flags instead of native objects: a destroyed object
	/// compares equal to null through the flag that OnDestroyed sets. A GameObject keeps its
	/// Transform as the first entry of its component list, and Transforms form the parent tree.
	/// Awakening, destruction, scene search, messages, invokes and coroutines are handed to Engine.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Object
	{
		internal bool mDestroyed;
		private string mName = string.Empty;

		public Object() { }

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public HideFlags hideFlags { get; set; }

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.mDestroyed;
		}

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn)
			{
				return xn && yn;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, while Unity adds the type in parentheses, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			if (go != null)
			{
				return Cloner.Clone(go);
			}
			Component c = original as Component;
			if (c != null)
			{
				GameObject copy = Cloner.Clone(c.gameObject);
				return copy.GetComponent(c.GetType());
			}
			return (Object)original.MemberwiseClone();
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Engine.ScheduleDestroy(obj, t);
			}
		}

		/// <summary>
		/// Only components are returned, so asking for typeof(GameObject) gives null here, whereas
		/// Unity returns a GameObject.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.active)
				{
					Component c = go.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.mDontDestroy = true;
			}
		}

		internal virtual void OnDestroyed() { mDestroyed = true; }
	}

	public class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mDontDestroy;
		internal bool mTemplate;
		private Transform mTransform;
		private string mTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTemplate = Engine.BuildingPrefabs;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!mTemplate)
			{
				Engine.Register(this);
			}
		}

		public Transform transform { get { return mTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public string tag
		{
			get { return mTag; }
			// Any string is accepted here, while Unity throws when the tag is not defined in the
			// tag manager.
			set { mTag = value; }
		}

		public int layer { get; set; }

		// Unity 3.5: each object has its own active flag; an inactive parent does not make its children inactive
		public bool active
		{
			get { return !mDestroyed && mActiveSelf; }
			set
			{
				mActiveSelf = value;
				if (value)
				{
					Engine.AwakeObject(this);
				}
			}
		}

		public bool activeSelf { get { return mActiveSelf; } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in mTransform.Children())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public bool CompareTag(string tag) { return mTag == tag; }

		public Component GetComponent(Type type)
		{
			if (mDestroyed)
			{
				return null;
			}
			foreach (Component c in mComponents)
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			Type t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		// the first component of the type on an active object of the tree
		public T GetComponentInChildren<T>() where T : Component
		{
			T c = active ? GetComponent<T>() : null;
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in mTransform.Children())
			{
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectComponents<T>(list);
			return list.ToArray();
		}

		private void CollectComponents<T>(List<T> list) where T : Component
		{
			foreach (Component c in mComponents)
			{
				if (active && !c.mDestroyed && c is T)
				{
					list.Add((T)c);
				}
			}
			foreach (Transform child in mTransform.Children())
			{
				child.gameObject.CollectComponents<T>(list);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no class named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (!mTemplate && active)
			{
				Engine.Awake(c);
			}
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Compares the whole name only, while Unity also reads a '/'-separated path down the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name && go.active)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.mTag == tag && go.active)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			foreach (Component c in mComponents)
			{
				c.mDestroyed = true;
			}
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mDestroyed ? null : mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Camera camera { get { return mGameObject.camera; } }
		public Animation animation { get { return mGameObject.animation; } }
		public GUIText guiText { get { return mGameObject.guiText; } }
		public GUITexture guiTexture { get { return mGameObject.guiTexture; } }

		public override string name
		{
			get { return mGameObject == null ? base.name : mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }
		public bool CompareTag(string tag) { return mGameObject.CompareTag(tag); }

		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		private bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}
	}

	public class Coroutine
	{
		internal IEnumerator mRoutine;
		internal object mWaitingFor;
		internal bool mDone;
		internal MonoBehaviour mOwner;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;

		public MonoBehaviour() { }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo mi = Engine.FindMethod(GetType(), methodName);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)mi.Invoke(this, null));
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform mParent;
		private List<Transform> mChildren = new List<Transform>();
		private Vector3 mLocalPosition = Vector3.zero;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		internal List<Transform> Children() { return new List<Transform>(mChildren); }

		public Transform parent
		{
			get { return mParent; }
			set
			{
				// keeps the world position, rotation and scale, as Unity does
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if (mParent != null)
				{
					mParent.mChildren.Remove(this);
				}
				mParent = value;
				if (mParent != null)
				{
					mParent.mChildren.Add(this);
				}
				position = pos;
				rotation = rot;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform root { get { return mParent == null ? this : mParent.root; } }

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = Normalized(value); }
		}

		// Unity keeps a transform's rotation normalized; an all-zero quaternion (new Quaternion()) is the identity
		private static Quaternion Normalized(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m < 1e-6f ? Quaternion.identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = Normalized(mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.magnitude > 1e-5f)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}

		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.mChildren)
				{
					if (!child.mDestroyed && child.name == part)
					{
						found = child;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				t = found;
			}
			return t;
		}

		public Transform GetChild(int index) { return LiveChildren()[index]; }

		public int GetChildCount() { return LiveChildren().Count; }

		private List<Transform> LiveChildren()
		{
			List<Transform> list = new List<Transform>();
			foreach (Transform child in mChildren)
			{
				if (!child.mDestroyed)
				{
					list.Add(child);
				}
			}
			return list;
		}

		internal void Detach()
		{
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
				mParent = null;
			}
		}

		public IEnumerator GetEnumerator() { return LiveChildren().GetEnumerator(); }
	}
}
