// Stand-in of the Unity engine, not Unity: plain 2D physics with boxes. Bodies move only when
// told to; triggers report overlaps with bodies, and rays stop at solid boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float rotation;
		[NonSerialized] Vector2? nextPosition;
		[NonSerialized] float? nextRotation;

		/// <summary>Takes effect at the next physics step.</summary>
		public void MovePosition(Vector2 position) { nextPosition = position; }
		public void MoveRotation(float angle) { nextRotation = angle; }

		internal void Apply()
		{
			if (nextPosition.HasValue) transform.position = new Vector3(nextPosition.Value.x, nextPosition.Value.y, transform.position.z);
			if (nextRotation.HasValue) {
				rotation = nextRotation.Value;
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, rotation);
			}
			nextPosition = null;
			nextRotation = null;
		}
	}

	/// <summary>A box of size around the object's position plus offset.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public bool isTrigger;

		internal Vector2 center { get { return (Vector2)transform.position + offset; } }

		internal bool Overlaps(Collider2D o)
		{
			Vector2 d = center - o.center;
			return Math.Abs(d.x) < (size.x + o.size.x) / 2 && Math.Abs(d.y) < (size.y + o.size.y) / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		internal static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		static List<Collider2D> Colliders()
		{
			List<Collider2D> all = new List<Collider2D>();
			foreach (GameObject go in Engine.Objects())
				foreach (Component c in go.components)
					if (c is Collider2D && ((Collider2D)c).enabled) all.Add((Collider2D)c);
			return all;
		}

		/// <summary>Moves the bodies, then sends OnTriggerEnter2D once and OnTriggerStay2D while a body's box overlaps a trigger.</summary>
		internal static void Step()
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType(typeof(Rigidbody2D)))
				body.Apply();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			List<Collider2D> all = Colliders();
			foreach (Collider2D a in all) {
				if (!a.GetComponent<Rigidbody2D>()) continue;
				foreach (Collider2D b in all) {
					if (!b.isTrigger || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
					if (now.Contains(Tuple.Create(b, a)) || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
					Tuple<Collider2D, Collider2D> pair = Tuple.Create(a, b);
					now.Add(pair);
					string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					a.gameObject.SendMessage(message, b);
					b.gameObject.SendMessage(message, a);
				}
			}
			touching = now;
		}

		/// <summary>The nearest solid box along the ray; a box that holds the origin is not hit.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			RaycastHit2D best = new RaycastHit2D();
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			Vector2 dir = direction * (1f / len);
			foreach (Collider2D c in Colliders()) {
				if (c.isTrigger) continue;
				Vector2 min = c.center - c.size * 0.5f, max = c.center + c.size * 0.5f;
				if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y) continue;
				float enter = 0f, exit = distance;
				if (!Slab(origin.x, dir.x, min.x, max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, min.y, max.y, ref enter, ref exit)) continue;
				if (best && best.distance <= enter) continue;
				best = new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter };
			}
			return best;
		}

		static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (d == 0) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}
	}
}
