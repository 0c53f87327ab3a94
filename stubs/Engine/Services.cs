// Stand-in for the Unity engine's services (not the engine): time, input, screen, immediate-mode
// GUI, renderers, audio, camera, saved preferences, the application and the log. Sounds, addresses
// and log lines are printed to the runtime's output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameSeconds = 1.0 / 60;
		internal static double now, fixedNow, realtime;
		internal static float frameDelta;
		internal static bool inFixedStep;
		public static float timeScale = 1;
		internal static float fixedDeltaTime = 0.02f;

		internal static void Reset()
		{
			now = fixedNow = realtime = 0;
			frameDelta = 0;
			timeScale = 1;
			inFixedStep = false;
		}

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		// Counted frame by frame, not from the wall clock, so that runs repeat.
		public static float realtimeSinceStartup { get { return (float)realtime; } }
	}

	public enum KeyCode
	{
		Escape
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static bool held, wasHeld;
		static Vector3 pointer;
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

		internal static void Reset()
		{
			held = wasHeld = false;
			pressed.Clear();
			released.Clear();
		}

		// Set by the host before each frame; y counts from the bottom, as the engine does.
		public static void SetMouse(bool down, Vector3 position)
		{
			held = down;
			pointer = position;
		}

		// Presses a key in this frame; it is released in the next, as a player's press spans frames.
		public static void TapKey(KeyCode key) { pressed.Add(key); }

		internal static void EndFrame()
		{
			wasHeld = held;
			released = pressed;
			pressed = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// The button argument is ignored, so every button reports the one held state that SetMouse
		/// gives, where Unity tracks each mouse button separately; GetMouseButtonDown and
		/// GetMouseButtonUp below ignore it the same way.
		/// </summary>
		public static bool GetMouseButton(int button) { return held; }
		public static bool GetMouseButtonDown(int button) { return held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return !held && wasHeld; }
		/// <summary>
		/// Always zero, and GetTouch gives an empty touch, so only the mouse path ever runs; Unity
		/// reports the real touches on a touch screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are plain fields fixed at 800 by 1280 unless the host sets them; in Unity they are
		/// read-only and follow the actual window or display.
		/// </summary>
		public static int width = 800;
		public static int height = 1280;
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class GUIStyle
	{
		public string name;
		public int fontSize;
		public GUIStyle(string name) { this.name = name; }
	}

	public static class GUI
	{
		public struct Drawn
		{
			public string kind, text, style, texture;
			public Rect rect;
			public Color color;
		}

		public static Color color = Color.white;
		static List<Drawn> drawing = new List<Drawn>();
		public static List<Drawn> lastFrame = new List<Drawn>();
		static int controlCount, hotControl;

		internal static void Reset()
		{
			color = Color.white;
			drawing = new List<Drawn>();
			lastFrame = new List<Drawn>();
			hotControl = 0;
		}

		internal static void BeginFrame()
		{
			color = Color.white;
			drawing = new List<Drawn>();
			controlCount = 0;
		}

		internal static void EndFrame()
		{
			lastFrame = drawing;
			if (!Input.GetMouseButton(0)) hotControl = 0;
		}

		static void Record(string kind, Rect rect, string text, GUIStyle style, Texture texture)
		{
			drawing.Add(new Drawn { kind = kind, rect = rect, text = text, style = style == null ? null : style.name, texture = texture == null ? null : texture.name, color = color });
		}

		public static void DrawTexture(Rect rect, Texture texture) { Record("texture", rect, null, null, texture); }

		public static void Label(Rect rect, string text, GUIStyle style) { Record("label", rect, text, style, null); }

		// As in the engine: the first button drawn under a press takes it, and returns true when
		// the press is let go inside its rect.
		public static bool Button(Rect rect, string text, GUIStyle style)
		{
			int id = ++controlCount;
			Record("button", rect, text, style, null);
			Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0) && hotControl == 0 && rect.Contains(point)) hotControl = id;
			if (Input.GetMouseButtonUp(0) && hotControl == id)
			{
				hotControl = 0;
				return rect.Contains(point);
			}
			return false;
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		internal bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// Play and Stop print the source's name, so a run shows which sounds play.
	public class AudioSource : Component
	{
		public float pitch = 1;
		public float volume = 1;
		internal bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Runtime.Log("sound: " + name);
		}

		public void Stop()
		{
			isPlaying = false;
			Runtime.Log("sound stopped: " + name);
		}
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public float nearClipPlane = 0.3f;
		internal float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runtime.SceneObjects())
					if (go.tag == "MainCamera" && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}

		// Orthographic, centred on the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize / (Screen.height / 2f);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	// Kept in a file that the host names, so progress survives a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		internal static void Load(string path)
		{
			values = new Dictionary<string, string>();
			file = path;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
			}
		}

		static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(file, lines);
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key)
		{
			string v;
			int i;
			return values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0;
		}

		public static string GetString(string key)
		{
			string v;
			return values.TryGetValue(key, out v) ? v : string.Empty;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			values[key] = value;
			// This writes the whole file on every set, whereas Unity keeps changes in memory until
			// PlayerPrefs.Save is called or the application quits.
			Save();
		}
	}

	public static class Application
	{
		public static void Quit()
		{
			Runtime.Log("quit");
			Runtime.quitRequested = true;
		}

		public static void OpenURL(string url) { Runtime.Log("open: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Runtime.Log("log: " + message); }
		public static void LogError(object message) { Runtime.Log("error: " + message); }
	}
}
