// Stand-in for the Unity engine (not the engine): objects, components, messages and coroutines,
// with only the members that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as the engine's objects do.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Gives the bare name, unlike Unity, which adds the object's type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Runtime.Clone(source);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (original is GameObject) return (T)(Object)copy;
			return (T)(Object)copy.GetComponent(original.GetType());
		}

		// Takes effect at the end of the frame; a GameObject takes its children along.
		public static void Destroy(Object obj)
		{
			if (obj != null) Runtime.destroyQueue.Add(obj);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool activeSelf = true;
		internal readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Runtime.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		// An inactive object and its children get no calls or messages.
		public bool active { get { return activeSelf; } set { activeSelf = value; } }

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parent)
					if (!t.gameObject.activeSelf) return false;
				return true;
			}
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		// A message that no component takes is logged as an error, as the engine does.
		public void SendMessage(string methodName, object value)
		{
			if (destroyed || !activeInHierarchy) return;
			if (!Call(methodName, value, behaviour => true)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on each of the object's behaviours that `takes` admits; one with a
		// parameter gets the value, and one that returns IEnumerator is started as a coroutine.
		// Answers whether any behaviour had the method.
		internal bool Call(string methodName, object value, Predicate<MonoBehaviour> takes)
		{
			if (destroyed || !activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour == null || !takes(behaviour)) continue;
				MethodInfo method = Runtime.FindMethod(behaviour.GetType(), methodName);
				if (method == null) continue;
				received = true;
				Runtime.Invoke(behaviour, method, method.GetParameters().Length == 0 ? new object[0] : new[] { value });
			}
			return received;
		}

		/// <summary>
		/// The whole name is matched, so "a/b" finds only an object named exactly that, unlike
		/// Unity, which reads each / as a step down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.objects.ToArray())
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// Any string is accepted, and a tag that no active object carries gives an empty array,
		/// unlike Unity, which throws for a tag that is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Runtime.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so setting it sends no OnEnable or OnDisable, unlike Unity, where enabled
		/// is a property that sends those messages.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Runtime.FindMethod(GetType(), methodName);
			return Runtime.StartRoutine(this, (IEnumerator)method.Invoke(this, new[] { value }), methodName);
		}

		// Stops the coroutines that were started under that name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine routine in Runtime.routines)
				if (routine.owner == this && routine.name == methodName) routine.done = true;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = new Vector3(1, 1, 1);
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		public Vector3 position
		{
			get
			{
				if (parentValue == null) return localPositionValue;
				return parentValue.position + parentValue.rotation * Vector3.Scale(parentValue.lossyScale, localPositionValue);
			}
			set
			{
				if (parentValue == null) localPositionValue = value;
				else localPositionValue = Vector3.Unscale(Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position), parentValue.lossyScale);
			}
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if ((object)parentValue != null) parentValue.children.Remove(this);
				parentValue = value;
				if ((object)value != null) value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
				localScaleValue = value == null ? worldScale : Vector3.Unscale(worldScale, value.lossyScale);
			}
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

		// Direct children only, active or not.
		public Transform Find(string name)
		{
			// A name with / in it is not followed as a path, unlike Unity's Transform.Find, which
			// walks / separated names down to grandchildren.
			foreach (Transform child in children)
				if (!child.destroyed && child.gameObject.name == name) return child;
			return null;
		}

		internal void SetParentLocal(Transform newParent)
		{
			parentValue = newParent;
			newParent.children.Add(this);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
