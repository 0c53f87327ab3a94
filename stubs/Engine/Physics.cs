// Stand-in for the Unity engine's 2D physics (not the engine): bodies that move their objects each
// fixed step under force and drag, with no gravity and no collision response, and circle and box
// colliders whose overlaps send the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		internal float angularVelocity;
		internal float mass = 1;
		public float drag;
		internal float angularDrag = 0.05f;
		Vector2 force;
		float torque;

		public void AddForce(Vector2 f) { force = new Vector2(force.x + f.x, force.y + f.y); }
		public void AddTorque(float t) { torque += t; }

		/// <summary>
		/// Torque is divided by mass, where Unity divides it by the body's rotational inertia, so
		/// the same torque turns a body at a different rate here.
		/// </summary>
		internal void Step(float dt)
		{
			velocity = new Vector2(velocity.x + force.x / mass * dt, velocity.y + force.y / mass * dt);
			angularVelocity += torque / mass * dt;
			force = new Vector2(0, 0);
			torque = 0;
			float keep = Mathf.Clamp01(1 - drag * dt);
			velocity = new Vector2(velocity.x * keep, velocity.y * keep);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			transform.position = transform.position + new Vector3(velocity.x * dt, velocity.y * dt, 0);
			if (angularVelocity != 0) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		internal Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
		static HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset()
		{
			touching = new Dictionary<(Collider2D, Collider2D), bool>();
			ignored = new HashSet<(Collider2D, Collider2D)>();
		}

		public static void IgnoreCollision(Collider2D a, Collider2D b)
		{
			ignored.Add((a, b));
			ignored.Add((b, a));
		}

		internal static void Step()
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject go in Runtime.SceneObjects())
				foreach (Component c in go.components.ToArray())
				{
					Rigidbody2D body = c as Rigidbody2D;
					if (body != null) body.Step(Time.fixedDeltaTime);
					Collider2D collider = c as Collider2D;
					if (collider != null && collider.enabled) colliders.Add(collider);
				}
			Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
			List<(Collider2D, Collider2D, bool)> entered = new List<(Collider2D, Collider2D, bool)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// Any two enabled colliders on different objects that overlap produce messages
					// here, even when neither object has a Rigidbody2D, unlike Unity, which sends
					// contact messages only when the pair has a body.
					if (a.gameObject == b.gameObject || ignored.Contains((a, b)) || !Overlap(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					now[(a, b)] = trigger;
					if (!touching.ContainsKey((a, b))) entered.Add((a, b, trigger));
				}
			List<(Collider2D, Collider2D)> parted = new List<(Collider2D, Collider2D)>();
			foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in touching)
				if (pair.Value && !now.ContainsKey(pair.Key) && pair.Key.Item1 != null && pair.Key.Item2 != null && pair.Key.Item1.enabled && pair.Key.Item2.enabled) parted.Add(pair.Key);
			touching = now;
			foreach ((Collider2D a, Collider2D b, bool trigger) in entered)
			{
				if (trigger)
				{
					Deliver(a.gameObject, "OnTriggerEnter2D", b);
					Deliver(b.gameObject, "OnTriggerEnter2D", a);
				}
				else
				{
					Deliver(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
					Deliver(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
				}
			}
			// Only trigger pairs get an exit message here: OnCollisionExit2D and the Stay messages
			// are never sent, unlike Unity, which sends all of them.
			foreach ((Collider2D a, Collider2D b) in parted)
			{
				Deliver(a.gameObject, "OnTriggerExit2D", b);
				Deliver(b.gameObject, "OnTriggerExit2D", a);
			}
		}

		static void Deliver(GameObject go, string message, object value)
		{
			// Only enabled behaviours receive these, unlike Unity, which also sends collision and
			// trigger messages to disabled MonoBehaviours.
			go.Call(message, value, behaviour => behaviour.enabled && !behaviour.destroyed);
		}

		// A circle or a box in the object's scaled space.
		struct Shape
		{
			public Vector2 centre, half, axisX, axisY;
			public float radius;
			public bool circle;
		}

		static Shape ShapeOf(Collider2D collider)
		{
			Transform t = collider.transform;
			Vector3 scale = t.lossyScale;
			Shape s = new Shape { centre = t.position, axisX = t.right, axisY = t.up };
			CircleCollider2D circle = collider as CircleCollider2D;
			if (circle != null)
			{
				s.circle = true;
				s.radius = circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			}
			else
			{
				Vector2 size = ((BoxCollider2D)collider).size;
				s.half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
			}
			return s;
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		static bool Overlap(Collider2D first, Collider2D second)
		{
			Shape a = ShapeOf(first), b = ShapeOf(second);
			if (a.circle && b.circle)
			{
				float dx = a.centre.x - b.centre.x, dy = a.centre.y - b.centre.y;
				return dx * dx + dy * dy < (a.radius + b.radius) * (a.radius + b.radius);
			}
			if (a.circle || b.circle)
			{
				Shape circle = a.circle ? a : b, box = a.circle ? b : a;
				Vector2 d = new Vector2(circle.centre.x - box.centre.x, circle.centre.y - box.centre.y);
				float lx = Dot(d, box.axisX), ly = Dot(d, box.axisY);
				float cx = Mathf.Clamp(lx, -box.half.x, box.half.x), cy = Mathf.Clamp(ly, -box.half.y, box.half.y);
				return (lx - cx) * (lx - cx) + (ly - cy) * (ly - cy) < circle.radius * circle.radius;
			}
			foreach (Vector2 axis in new[] { a.axisX, a.axisY, b.axisX, b.axisY })
			{
				float ra = a.half.x * Math.Abs(Dot(a.axisX, axis)) + a.half.y * Math.Abs(Dot(a.axisY, axis));
				float rb = b.half.x * Math.Abs(Dot(b.axisX, axis)) + b.half.y * Math.Abs(Dot(b.axisY, axis));
				Vector2 d = new Vector2(a.centre.x - b.centre.x, a.centre.y - b.centre.y);
				if (Math.Abs(Dot(d, axis)) >= ra + rb) return false;
			}
			return true;
		}
	}
}
