// Stand-in for Unity's rendering, sound, physics and asset classes, as plain state that the scripts set and read:
// nothing is drawn, heard or simulated. Resources loads the `Resources/` folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object {}

	public class Material : Object
	{
		public Material (string name) { this.name = name; }
	}

	public class Mesh : Object {}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// reads the size from a PNG's header; false for anything else
		public bool LoadImage (byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
			// Unity's LoadImage also decodes JPG data and replaces the pixels, but here only a
			// PNG's width and height are kept.
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public Rect rect { get { return textureRect; } }
		public Bounds bounds { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
			return new Sprite { texture = texture, textureRect = rect, pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(center, size), name = texture?.name };
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer {}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Camera : Behaviour {}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

		public float speed = 1;
		// the controller's layers, as its prefab gives them
		public int layerCount = 1;

		/// <summary>
		/// The trigger is neither recorded nor read, whereas Unity sets the named trigger parameter
		/// until a transition consumes it.
		/// </summary>
		public void SetTrigger (string name) {}
		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
		public void SetLayerWeight (int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		/// <summary>
		/// A layer never set reads 0 here, the base layer included, while in Unity the base layer's
		/// weight is always 1.
		/// </summary>
		public float GetLayerWeight (int layerIndex) { float v; return layerWeights.TryGetValue(layerIndex, out v) ? v : 0; }
	}

	public class ParticleSystem : Component
	{
		public float startLifetime = 5;
		public bool isPlaying { get; private set; }

		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		// stand-in only: every clip played, with its volume scale
		public readonly List<KeyValuePair<AudioClip, float>> played = new List<KeyValuePair<AudioClip, float>>();

		public void Play ()
		{
			isPlaying = true;
			played.Add(new KeyValuePair<AudioClip, float>(clip, 1));
		}

		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot (AudioClip clip, float volumeScale) { played.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1;

		public void AddForce (Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Velocity changes at once with a fixed 0.02 s step, where Unity queues the force for
			// its next physics step and uses Time.fixedDeltaTime; e.g. Force (10, 0, 0) on mass 2
			// adds (0.1, 0, 0) here.
			const float fixedDeltaTime = 0.02f;
			switch (mode)
			{
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
				case ForceMode.Acceleration: velocity += force * fixedDeltaTime; break;
				default: velocity += force / mass * fixedDeltaTime; break;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider {}
	public class BoxCollider : Collider {}

	public class CharacterController : Collider
	{
		public Vector3 center;
	}

	// what OnCollisionEnter receives: the other collider
	public class Collision
	{
		public Collision (Collider collider) { this.collider = collider; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		private static readonly string[] extensions = { ".json", ".txt", ".png", ".wav", ".prefab" };

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources") + Path.DirectorySeparatorChar; } }

		public static Object Load (string path) { return Load(path, typeof(Object)); }
		public static T Load<T> (string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load (string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string file = Path.GetFullPath(Root + path);
			if (!file.StartsWith(Root, StringComparison.Ordinal)) return null;
			foreach (string ext in extensions)
			{
				if (!File.Exists(file + ext)) continue;
				string key = file + ext + (type == typeof(Sprite) ? ":sprite" : "");
				lock (loaded)
				{
					Object asset;
					if (!loaded.TryGetValue(key, out asset))
						loaded[key] = asset = LoadAsset(file + ext, type);
					return asset;
				}
			}
			return null;
		}

		private static Object LoadAsset (string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file))
			{
				case ".png":
					Texture2D texture = new Texture2D(1, 1) { name = name };
					texture.LoadImage(File.ReadAllBytes(file));
					// Any PNG can load as a Sprite here, centred and at 100 pixels per unit, while
					// Unity returns a sprite only for a texture imported as one, with its import
					// settings.
					if (type == typeof(Sprite))
						return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
					return texture;
				case ".wav":
					return new AudioClip { name = name };
				case ".prefab":
					return LoadPrefab(file, name);
				default:
					return new TextAsset { name = name, text = File.ReadAllText(file) };
			}
		}

		// a placeholder prefab lists its components, one type name a line, with optional public
		// field values ("FloorTileWallAdder TwoCellsPrefab=true"); "child Name" starts a child object
		// that the lines after it fill, "tag Name" tags the current object
		private static GameObject LoadPrefab (string file, string name)
		{
			GameObject root = new GameObject(name, false), current = root;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				if (words[0] == "child" || words[0] == "tag")
				{
					if (words[0] == "tag") { current.tag = words[1]; continue; }
					current = new GameObject(words[1], false);
					current.transform.SetParent(root.transform, false);
					continue;
				}
				Component c = current.AddComponent(FindType(words[0]));
				foreach (string assignment in words.Skip(1))
				{
					string[] pair = assignment.Split('=');
					FieldInfo f = c.GetType().GetField(pair[0]);
					f.SetValue(c, Convert.ChangeType(pair[1], f.FieldType, CultureInfo.InvariantCulture));
				}
			}
			return root;
		}

		private static Type FindType (string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			throw new TypeLoadException("Prefab component not found: " + name);
		}
	}
}
