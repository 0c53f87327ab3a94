// Stand-in for the Unity engine's player loop (not the engine): the scene's objects, Instantiate's
// copy, the frame (Start, FixedUpdate and physics, Update, coroutines, OnGUI, destructions) and
// the log that everything prints to. The host and the tests drive it.
using System;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		public static TextWriter Output = Console.Out;
		public static bool quitRequested;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Reset(int seed, int width, int height, string prefsFile)
		{
			objects = new List<GameObject>();
			destroyQueue = new List<Object>();
			routines = new List<Coroutine>();
			frame = 0;
			quitRequested = false;
			Time.Reset();
			Random.rng = new System.Random(seed);
			Screen.width = width;
			Screen.height = height;
			Input.Reset();
			GUI.Reset();
			Physics2D.Reset();
			PlayerPrefs.Load(prefsFile);
			Advertisement.Reset();
			Social.Reset();
			UnityEngine.Purchasing.Store.Reset();
		}

		public static void Log(string line) { Output.WriteLine(line); }

		// Takes an object and its children out of the scene: a prefab gets no calls and Find does
		// not see it; its copies are in the scene.
		public static void MakePrefab(GameObject go)
		{
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		internal static GameObject Clone(GameObject source)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject copy = CloneTree(source, null, map, copies);
			for (int i = 0; i < copies.Count; i += 2) CopyFields(copies[i], copies[i + 1], map);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) copy.transform.SetParentLocal(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				map[c] = made;
				copies.Add(c);
				copies.Add(made);
			}
			foreach (Transform child in source.transform.children)
				if (!child.destroyed) CloneTree(child.gameObject, copy.transform, map, copies);
			return copy;
		}

		// Field values are copied; references that lead inside the copied tree point at the copies.
		static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
		{
			// Private fields are copied as well, unless marked NonSerialized, unlike Unity, which
			// copies only serialized fields to a clone.
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(InstanceMembers | BindingFlags.DeclaredOnly))
					if (!field.IsNotSerialized) field.SetValue(copy, Remap(field.GetValue(source), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Array array = value as Array;
			// A List or any other object that is not an array or in the map is shared by original
			// and copy, unlike Unity, which gives the clone its own copy of each serialized list.
			if (array == null) return value;
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo method;
			if (!methods.TryGetValue((type, name), out method))
			{
				foreach (MethodInfo m in type.GetMethods(InstanceMembers))
					if (m.Name == name && m.GetParameters().Length <= 1 && (method == null || m.DeclaringType.IsSubclassOf(method.DeclaringType))) method = m;
				methods[(type, name)] = method;
			}
			return method;
		}

		// An exception from a script is logged with its message and the frame goes on.
		internal static void Invoke(MonoBehaviour behaviour, MethodInfo method, object[] args)
		{
			try
			{
				object result = method.Invoke(behaviour, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartRoutine(behaviour, routine, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
		}

		internal static void LogException(Exception e)
		{
			Log("exception: " + e.GetType().Name + ": " + e.Message);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			bool more;
			try
			{
				more = coroutine.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				coroutine.done = true;
				return;
			}
			// Any other yielded value waits one frame, so yielding a started Coroutine does not
			// wait for it to finish, unlike Unity, which resumes only after the inner coroutine
			// ends.
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.resumeFrame = frame + 1;
			coroutine.resumeTime = wait == null ? 0 : Time.now + wait.seconds;
		}

		static void CallAll(string name)
		{
			foreach (GameObject go in objects.ToArray())
				go.Call(name, null, behaviour => behaviour.started && behaviour.enabled && !behaviour.destroyed);
		}

		// A new object gets Start once, before its first FixedUpdate or Update.
		static void StartNew()
		{
			bool found = true;
			while (found)
			{
				found = false;
				foreach (GameObject go in objects.ToArray())
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour behaviour = c as MonoBehaviour;
						if (behaviour == null || behaviour.started || !behaviour.enabled) continue;
						behaviour.started = true;
						found = true;
						MethodInfo method = FindMethod(behaviour.GetType(), "Start");
						if (method != null) Invoke(behaviour, method, new object[0]);
					}
				}
			}
		}

		public static void Frame()
		{
			frame++;
			double target = Time.now + Time.FrameSeconds * Time.timeScale;
			Time.realtime += Time.FrameSeconds;
			// Start is the only setup call here: Awake and OnEnable are never sent, no LateUpdate
			// follows Update, and destroyed objects get no OnDestroy, whereas Unity sends all of
			// these.
			StartNew();
			while (Time.fixedNow + Time.fixedDeltaTime <= target + 1e-9)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.now = Time.fixedNow;
				Time.inFixedStep = true;
				StartNew();
				CallAll("FixedUpdate");
				Physics2D.Step();
				Time.inFixedStep = false;
			}
			Time.now = target;
			Time.frameDelta = (float)(Time.FrameSeconds * Time.timeScale);
			StartNew();
			CallAll("Update");
			foreach (Coroutine coroutine in routines.ToArray())
			{
				if (coroutine.done) continue;
				if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy) { coroutine.done = true; continue; }
				if (frame >= coroutine.resumeFrame && Time.now >= coroutine.resumeTime) Step(coroutine);
			}
			routines.RemoveAll(r => r.done);
			GUI.BeginFrame();
			// OnGUI runs once per frame here, unlike Unity, which calls it once for each GUI
			// event, such as layout, repaint and input, so several times in a frame.
			CallAll("OnGUI");
			GUI.EndFrame();
			DestroyQueued();
			Input.EndFrame();
		}

		static void DestroyQueued()
		{
			foreach (Object obj in destroyQueue.ToArray())
			{
				GameObject go = obj as GameObject;
				if (go != null) DestroyTree(go);
				else if (!obj.destroyed)
				{
					Component c = (Component)obj;
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
			destroyQueue.Clear();
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			Transform parent = go.transform.parent;
			if ((object)parent != null) parent.children.Remove(go.transform);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		// What the scene holds now, for the host's screen.
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy) yield return go;
		}
	}
}
