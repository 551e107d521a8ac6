/*
 * Stand-in for the Unity engine (not rebuilt here): time, input, screen, camera, colliders and
 * layers, renderers and materials, audio, PlayerPrefs (a file in persistentDataPath),
 * Resources (the build output's Resources folder), Application (scenes, URLs, quit), WWW
 * (http through .NET, paths read from disk) and logging. Reports go through Host.Report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static double now;
		static int frames;
		public static float fixedDeltaTime => 0.02f;
		/// <summary>
		/// deltaTime is fixed at 0.02, and time grows by that amount on each Advance; in Unity both
		/// follow the real frame time.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time => (float)now;
		public static float fixedTime => (float)now;
		public static int frameCount => frames;
		internal static void Advance() { now += 0.02; frames++; }
		internal static void Reset() { now = 0; frames = 0; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static bool held, wasHeld, nextHeld;
		static Vector2 position;
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 mousePosition => new Vector3(position.x, position.y, 0);
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		internal static void Set(bool isDown, Vector2 at) { nextHeld = isDown; position = at; }
		internal static void Press(KeyCode key) => pending.Add(key);
		internal static void BeginFrame()
		{
			wasHeld = held;
			held = nextHeld;
			down.Clear();
			down.UnionWith(pending);
			pending.Clear();
		}
		internal static void Reset()
		{
			held = wasHeld = nextHeld = false;
			position = Vector2.zero;
			pending.Clear();
			down.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>The setters are stand-in-only.</summary>
		public static int width { get; set; } = 320;
		public static int height { get; set; } = 480;
	}

	public static class Handheld
	{
		/// <summary>
		/// Writes a report line instead of vibrating the device.
		/// </summary>
		public static void Vibrate() => Host.Report("[device] vibrate");
	}

	public static class Debug
	{
		/// <summary>
		/// Log and LogWarning write to standard error only when Host.Verbose is set, while LogError
		/// always writes; Unity logs all three.
		/// </summary>
		public static void Log(object message) { if (Host.Verbose) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (Host.Verbose) Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
	}

	/// <summary>World units are screen pixels: the camera looks along +z.</summary>
	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Live())
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
	}

	public struct LayerMask
	{
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
	}

	public static class Physics
	{
		static readonly bool[,] ignored = new bool[32, 32];
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) => ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		internal static bool Ignored(int layer1, int layer2) => ignored[layer1, layer2];
	}

	/// <summary>Bounds come from size (for a MeshCollider, the mesh's extent) and the scale.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				// The transform's rotation is not applied, so the box keeps the unrotated scaled
				// size; Unity's bounds enclose the rotated collider.
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(s, center),
					new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			// near starts at 0, so a ray that starts inside the box hits at distance 0, unlike
			// Unity, where a ray from inside a collider misses it. A MeshCollider is tested as
			// this box, not as its mesh.
			float near = 0, far = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			hitInfo.distance = near;
			hitInfo.point = ray.origin + ray.direction * near;
			// The texture coordinate is the hit's x and y position across the box, not the mesh UV
			// that Unity gives.
			hitInfo.textureCoord = new Vector2(b.size.x > 0 ? (hitInfo.point.x - b.min.x) / b.size.x : 0,
				b.size.y > 0 ? (hitInfo.point.y - b.min.y) / b.size.y : 0);
			return true;
		}
	}

	public class BoxCollider : Collider { }

	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		/// <summary>Stand-in-only: Unity makes a material from a shader.</summary>
		public Material() { name = "Material"; }
		public Material(Material source)
		{
			name = source.name;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.vectors) vectors[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
		}
		public void SetFloat(string property, float value) => floats[property] = value;
		public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0;
		public void SetVector(string property, Vector4 value) => vectors[property] = value;
		public Vector4 GetVector(string property) => vectors.TryGetValue(property, out Vector4 v) ? v : new Vector4(0, 0);
		public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
		public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero;
	}

	/// <summary>Draws nothing; material gives this renderer its own copy, as Unity does.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play()
		{
			// isPlaying stays true until Stop or Pause; Unity clears it when a clip that does not
			// loop ends.
			isPlaying = true;
			Host.Report("[sound] play " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
		}
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip oneShot) => Host.Report("[sound] " + (oneShot == null ? "nothing" : oneShot.name));
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		internal byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public enum SystemLanguage { English, French, German, Italian, Spanish, Unknown }

	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int eq = line.LastIndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
		}
		internal static void Reload() => values = null;
		internal static IReadOnlyDictionary<string, int> All => Values;
	}

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(TextAsset));

		/// <summary>
		/// The type argument is ignored, so any file found comes back as a TextAsset of its text;
		/// Unity loads an asset of the requested type.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir).FirstOrDefault(f => f == full || Path.ChangeExtension(f, null) == full);
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		/// <summary>
		/// Does nothing here; Unity unloads unused assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class AsyncOperation
	{
		internal string scene;
		internal float readyAt;
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		/// <summary>A setting: the environment variable GAME_DATA_PATH, else a folder of the user's.</summary>
		public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter");

		/// <summary>The setter is stand-in-only; by default the user's language.</summary>
		public static SystemLanguage systemLanguage { get; set; } =
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English;

		public static void LoadLevel(string name) => Engine.pendingScene = name;

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name, readyAt = Time.time + Host.AsyncLoadSeconds };
			Engine.loads.Add(op);
			return op;
		}

		/// <summary>
		/// Reports the address instead of opening it.
		/// </summary>
		public static void OpenURL(string url) => Host.Report("[url] " + url);

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.Report("[app] quit");
			Host.QuitRequested = true;
		}
	}

	/// <summary>Fetches http(s) through .NET; any other address is read as a file path.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> download;

		public WWW(string url)
		{
			Host.Report("[www] " + url);
			download = url.StartsWith("http://") || url.StartsWith("https://")
				? client.GetByteArrayAsync(url)
				: Task.Run(() => File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url));
		}

		public bool isDone => download.IsCompleted;
		public string error => !download.IsCompleted ? null : download.IsFaulted ? download.Exception.InnerException.Message : download.IsCanceled ? "timeout" : null;
		public byte[] bytes => isDone && error == null ? download.Result : null;
		public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
		/// <summary>
		/// Gives an 8 by 8 texture that holds the raw bytes without decoding them; Unity decodes
		/// the image data.
		/// </summary>
		public Texture2D texture => new Texture2D(8, 8) { data = bytes, name = "www" };
	}
}
