// Stand-in for the Unity engine: 2D colliders and queries. A box collider's world box is the
// object's position + offset * lossyScale, sized size * lossyScale; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component { }

	public class Collider2D : Behaviour
	{
		internal virtual bool Box(out Vector2 min, out Vector2 max) { min = max = default(Vector2); return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override bool Box(out Vector2 min, out Vector2 max)
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			var c = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
			var h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			min = c - h;
			max = c + h;
			return true;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> Live()
		{
			return Host.all.OfType<Collider2D>().Where(c => c.live).ToArray();
		}

		// Only point tests are made (a zero direction): every enabled collider of an active object holding the point.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
			int layerMask = -5, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			var l = new List<RaycastHit2D>();
			foreach (var c in Live())
				if (c.Box(out Vector2 a, out Vector2 b) && origin.x >= a.x && origin.x <= b.x && origin.y >= a.y && origin.y <= b.y)
					l.Add(new RaycastHit2D { collider = c });
			return l.ToArray();
		}

		// Colliders whose box meets the circle, up to the array's length; returns the count.
		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
		{
			int n = 0;
			foreach (var c in Live())
			{
				if (n >= results.Length) break;
				if (!c.Box(out Vector2 a, out Vector2 b)) continue;
				float dx = point.x - Math.Max(a.x, Math.Min(point.x, b.x)), dy = point.y - Math.Max(a.y, Math.Min(point.y, b.y));
				if (radius >= 0 && dx * dx + dy * dy <= radius * radius) results[n++] = c;
			}
			return n;
		}
	}
}
