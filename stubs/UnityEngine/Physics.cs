// Stand-in for Unity's physics as the runner uses it (Collider, BoxCollider, CharacterController):
// boxes in the x-y plane, rotated about z; a character that lands on their tops (flat or sloped),
// stops at their sides and under them, and enters triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual bool Solid { get { return enabled && !isTrigger && go.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The box's top (or bottom) edge in world space, left end first.
		internal void Edge(bool top, out Vector2 a, out Vector2 b)
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = transform.TransformPoint(center);
			Vector3 ax = transform.rotation * new Vector3(size.x * 0.5f * Math.Abs(s.x), 0, 0);
			Vector3 ay = transform.rotation * new Vector3(0, size.y * 0.5f * Math.Abs(s.y), 0);
			if (ay.y < 0) ay = -ay;
			Vector3 mid = top ? c + ay : c - ay;
			a = mid - ax; b = mid + ax;
			if (a.x > b.x) { Vector2 t = a; a = b; b = t; }
		}
		// Height of the top (or bottom) edge at x, or NaN when x is outside the box.
		internal float At(bool top, float x)
		{
			Vector2 a, b;
			Edge(top, out a, out b);
			if (x < a.x || x > b.x) return float.NaN;
			return b.x - a.x < 1e-5f ? Math.Max(a.y, b.y) : a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
		}
		internal Rect Bounds()
		{
			Vector2 a, b, c, d;
			Edge(true, out a, out b);
			Edge(false, out c, out d);
			float x0 = Math.Min(a.x, c.x), x1 = Math.Max(b.x, d.x);
			float y0 = new[] { a.y, b.y, c.y, d.y }.Min(), y1 = new[] { a.y, b.y, c.y, d.y }.Max();
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		public float stepOffset = 0.3f;
		public float slopeLimit = 45;
		public bool isGrounded;
		public CollisionFlags collisionFlags;
		public Vector3 velocity;
		readonly HashSet<Collider> inside = new HashSet<Collider>();

		float Foot { get { return transform.position.y + center.y - height * 0.5f; } }

		// Highest top under the feet (three samples across the body) that is no higher than `limit`.
		static float Ground(IEnumerable<BoxCollider> boxes, float x, float r, float limit)
		{
			float best = float.NegativeInfinity;
			foreach (BoxCollider box in boxes)
				foreach (float sx in new[] { x - r * 0.5f, x, x + r * 0.5f })
				{
					float top = box.At(true, sx);
					if (!float.IsNaN(top) && top <= limit && top > best) best = top;
				}
			return best;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			List<BoxCollider> boxes = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>())
				.Where(b => b.Solid && b.go != go).ToList();
			CollisionFlags flags = CollisionFlags.None;
			Vector3 start = transform.position;
			float x = start.x + center.x, foot = Foot;
			float climb = stepOffset + Math.Abs(motion.x) * Mathf.Tan(slopeLimit * Mathf.Deg2Rad) + 0.01f;

			// sideways: blocked by a box that stands above the step at the new place
			float nx = x + motion.x;
			foreach (BoxCollider box in boxes)
			{
				float top = box.At(true, nx + Math.Sign(motion.x) * radius * 0.5f), bottom = box.At(false, nx);
				if (float.IsNaN(top)) continue;
				if (float.IsNaN(bottom)) bottom = box.Bounds().yMin;
				if (top > foot + climb && bottom < foot + height - 0.01f && Ground(new[] { box }, x, radius, foot + climb) == float.NegativeInfinity)
				{
					nx = x;
					flags |= CollisionFlags.Sides;
					break;
				}
			}
			// up a slope or a step
			float ground = Ground(boxes, nx, radius, foot + climb);
			if (motion.y <= 0 && ground > foot) foot = ground;

			// up and down
			float nf = foot + motion.y;
			if (motion.y <= 0)
			{
				float snap = isGrounded ? climb : 0.001f;
				if (ground != float.NegativeInfinity && ground >= nf - snap && ground <= foot + 0.001f)
				{
					nf = ground;
					flags |= CollisionFlags.Below;
				}
			}
			else
			{
				float head = foot + height, ceiling = float.PositiveInfinity;
				foreach (BoxCollider box in boxes)
				{
					float bottom = box.At(false, nx);
					if (!float.IsNaN(bottom) && bottom >= head - 0.01f && bottom < ceiling) ceiling = bottom;
				}
				if (nf + height > ceiling)
				{
					nf = Math.Max(foot, ceiling - height);
					flags |= CollisionFlags.Above;
				}
			}
			transform.position = new Vector3(start.x + (nx - x), start.y + (nf - Foot), start.z + motion.z);
			isGrounded = (flags & CollisionFlags.Below) != 0;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			Triggers();
			return flags;
		}

		// OnTriggerEnter for the trigger boxes that the body has come into.
		void Triggers()
		{
			Vector3 p = transform.position + center;
			Rect body = new Rect(p.x - radius, p.y - height * 0.5f, radius * 2, height);
			foreach (BoxCollider box in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).ToList())
			{
				if (!box.enabled || !box.isTrigger || !box.Alive) continue;
				Rect r = box.Bounds();
				bool overlap = r.xMin < body.xMax && body.xMin < r.xMax && r.yMin < body.yMax && body.yMin < r.yMax;
				if (overlap && inside.Add(box))
				{
					box.go.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
					if (Alive) go.SendMessage("OnTriggerEnter", box, SendMessageOptions.DontRequireReceiver);
				}
				else if (!overlap) inside.Remove(box);
			}
		}
	}
}
