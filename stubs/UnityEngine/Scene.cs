// Stand-in for the Unity player's loop: the scene's objects, their lifecycle calls, Instantiate's copy,
// Destroy and level loading. Host (below) is how a test or the example plays the player's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// Stand-in only: the calls that the Unity player makes, for a test or the example to make in its place.
	public static class Host
	{
		public static void Frame (float deltaTime) { Scene.Frame(deltaTime); }
		public static void SetMouse (Vector2 position, bool pressed) { Input.Set(position, pressed); }
		public static void SetPersistentDataPath (string path) { Application.SetPersistentDataPath(path); }
	}

	internal static class Scene
	{
		private static readonly List<GameObject> objects = new List<GameObject>();
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject[] Objects () { return objects.ToArray(); }

		internal static void Add (GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		internal static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.timeSinceLevelLoad += deltaTime;
			MonoBehaviour[] all = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in all)
			{
				if (!Runs(b) || b.started) continue;
				b.started = true;
				IEnumerator routine = Call(b, "Start", null) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			// Only Start, Update, coroutines and OnGUI run in this loop; Unity's FixedUpdate and
			// LateUpdate are not called by it.
			foreach (MonoBehaviour b in all)
				if (Runs(b) && b.started) Call(b, "Update", null);
			foreach (MonoBehaviour b in all)
			{
				foreach (IEnumerator routine in b.coroutines.ToArray())
					if (!b.destroyed && b.gameObject.activeInHierarchy && b.coroutines.Contains(routine) && !routine.MoveNext())
						b.coroutines.Remove(routine);
			}
			// OnGUI runs once a frame here, while Unity calls it once per GUI event, often several
			// times a frame.
			foreach (MonoBehaviour b in all)
				if (Runs(b) && b.started) Call(b, "OnGUI", null);
			Input.EndFrame();
		}

		private static bool Runs (MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void Wake (Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake", null);
			if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
		}

		internal static void ActiveChanged (GameObject go, bool wasActive)
		{
			if (!go.inScene || go.destroyed || go.activeInHierarchy == wasActive) return;
			Walk(go, !wasActive, true);
		}

		private static void Walk (GameObject go, bool enable, bool root)
		{
			if (!root && !go.activeSelf) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (enable && !b.awoken) Wake(b);
				else if (enable && b.enabled) Call(b, "OnEnable", null);
				else if (!enable)
				{
					if (b.awoken && b.enabled) Call(b, "OnDisable", null);
					b.coroutines.Clear();
				}
			}
			foreach (Transform child in go.transform)
				Walk(child.gameObject, enable, false);
		}

		internal static void Destroy (GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform)
				Destroy(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform)) DestroyComponent(c);
			go.destroyed = true;
			go.transform.destroyed = true;
			go.transform.Detach();
			objects.Remove(go);
		}

		internal static void DestroyComponent (Component c)
		{
			if (c is Transform) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
				Call(b, "OnDestroy", null);
				b.coroutines.Clear();
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void LoadLevel ()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.persistent) Destroy(go);
			Time.timeSinceLevelLoad = 0;
		}

		// Instantiate: the object, its components and its children; references inside the copied
		// hierarchy point at the copies, as in Unity; the copy then gets its Awake and OnEnable.
		internal static GameObject Clone (GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Register(copy);
			if (copy.activeInHierarchy) Walk(copy, true, true);
			return copy;
		}

		private static GameObject CloneTree (GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.tag = original.tag;
			copy.activeSelfValue = original.activeSelf;
			if (original.transform is RectTransform)
			{
				copy.AddComponent<RectTransform>();
				((RectTransform)copy.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
			}
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform)
				CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		// the game's scripts keep their public (serialized) fields; the engine's own components all their state
		private static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Members))
				{
					// Only public fields of the game's scripts are copied, by reference for values
					// that are not Objects of the copied tree; Unity also copies [SerializeField]
					// private fields, makes fresh copies of serialized lists and arrays, and skips
					// types it cannot serialize such as dictionaries.
					if (f.IsInitOnly || !(f.IsPublic || t.Assembly == typeof(Scene).Assembly)) continue;
					object value = f.GetValue(from);
					Object mapped;
					if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
					f.SetValue(to, value);
				}
			}
		}

		private static void Register (GameObject go)
		{
			Add(go);
			foreach (Transform child in go.transform)
				Register(child.gameObject);
		}

		// a script's own method by name, private ones included, as Unity finds its messages
		internal static object Call (MonoBehaviour b, string name, object arg)
		{
			for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Members))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))) continue;
					try
					{
						return m.Invoke(b, ps.Length == 0 ? null : new object[] { arg });
					}
					catch (TargetInvocationException e)
					{
						// The script's exception leaves the frame and skips the remaining calls,
						// while Unity logs it and goes on with the other scripts.
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			return null;
		}
	}
}
