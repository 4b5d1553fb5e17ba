// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Unity is not rebuilt: this runs the game's scripts on .NET
// with Unity's lifecycle (Awake/OnEnable when added to an active object, Start before the first Update,
// Update each frame, coroutines, OnDisable, OnDestroy), driven by Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		private static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool (Object o) { return !IsNull(o); }
		public static bool operator == (Object a, Object b) { return (IsNull(a) && IsNull(b)) || ReferenceEquals(a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
		public override int GetHashCode () { return base.GetHashCode(); }
		/// <summary>
		/// Only the name is given, while Unity's ToString appends the type in brackets, as "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString () { return name; }

		public static Object Instantiate (Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = Scene.Clone(go);
			if (original is Component)
				return clone.GetComponent(original.GetType());
			return clone;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static void Destroy (Object obj)
		{
			// Destruction takes effect at once here, and a script's OnDisable and OnDestroy run
			// inside this call; Unity defers the destruction until after the current Update loop,
			// so the object still tests as alive until then.
			if (IsNull(obj)) return;
			if (obj is GameObject) Scene.Destroy((GameObject)obj);
			else if (obj is Component) Scene.DestroyComponent((Component)obj);
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.persistent = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;
		internal bool persistent;

		public string tag = "Untagged";

		public GameObject () : this("New Game Object") {}

		public GameObject (string name) : this(name, true) {}

		internal GameObject (string name, bool inScene)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if (inScene) Scene.Add(this);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool CompareTag (string tag) { return this.tag == tag; }

		public void SetActive (bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Scene.ActiveChanged(this, was);
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (Type type)
		{
			if (type == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type))
				UseRectTransform();
			if (typeof(Transform).IsAssignableFrom(type))
				return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene) Scene.Wake(c);
			return c;
		}

		private void UseRectTransform ()
		{
			if (transform is RectTransform) return;
			RectTransform rt = new RectTransform();
			rt.CopyFrom(transform);
			components[components.IndexOf(transform)] = rt;
			rt.gameObject = this;
			transform = rt;
		}

		public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent (Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

		public T GetComponentInChildren<T> ()
		{
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public static GameObject Find (string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Scene.Objects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == path[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!fromRoot || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			// An unknown tag just yields an empty array here, where Unity throws for a tag not
			// defined in its tag manager.
			return Scene.Objects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public void SendMessage (string methodName) { SendMessage(methodName, null); }

		public void SendMessage (string methodName, object value)
		{
			// With no receiver the message is dropped silently, while Unity's default requires a
			// receiver and logs an error.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				Scene.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T> () { return gameObject.GetComponentInParent<T>(); }
		public bool CompareTag (string tag) { return gameObject.CompareTag(tag); }
		public void SendMessage (string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour && ((MonoBehaviour)this).awoken && gameObject.activeInHierarchy)
					Scene.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public sealed class Coroutine
	{
		internal Coroutine () {}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

		// as in Unity, the routine runs at once up to its first yield, then once a frame after Update
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			// Yielded values are never read, so each yield waits exactly one frame, unlike Unity's
			// handling of WaitForSeconds or a nested coroutine; the routine also starts on an
			// inactive object, where Unity refuses with an error.
			if (routine.MoveNext()) coroutines.Add(routine);
			return new Coroutine();
		}

		public void StopCoroutine (IEnumerator routine) { coroutines.Remove(routine); }
	}

	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		private readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal void CopyFrom (Transform t)
		{
			_parent = t._parent;
			if (_parent != null) _parent._children[_parent._children.IndexOf(t)] = this;
			_children.AddRange(t._children);
			foreach (Transform c in _children) c._parent = this;
			_localPosition = t._localPosition;
			_localRotation = t._localRotation;
			_localScale = t._localScale;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		internal void Detach ()
		{
			if (_parent != null) _parent._children.Remove(this);
			_parent = null;
		}

		public void SetParent (Transform parent) { SetParent(parent, true); }

		public void SetParent (Transform parent, bool worldPositionStays)
		{
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (_parent != null) _parent._children.Remove(this);
			_parent = parent;
			if (parent != null) parent._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				_localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Scene.ActiveChanged(gameObject, wasActive);
		}

		public Vector3 TransformPoint (Vector3 point)
		{
			Vector3 p = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 p = (_parent == null ? point : _parent.InverseTransformPoint(point)) - _localPosition;
			p = Quaternion.Inverse(_localRotation) * p;
			return new Vector3(p.x / _localScale.x, p.y / _localScale.y, p.z / _localScale.z);
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		public void Rotate (Vector3 eulerAngles) { _localRotation = _localRotation * Quaternion.Euler(eulerAngles); }

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public int childCount { get { return _children.Count; } }
		public Transform GetChild (int index) { return _children[index]; }

		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t._children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild (string name) { return Find(name); }

		public IEnumerator GetEnumerator () { return _children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			// Anchors and pivot are ignored: anchoredPosition is just localPosition's x and y,
			// where Unity measures it from the anchor reference point.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}
}
