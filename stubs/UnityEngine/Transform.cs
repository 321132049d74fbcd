// Stand-in for the Unity engine: the transform hierarchy. World positions compose the parents'
// positions and scales; rotations are kept as Euler angles and left out of positions.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Quaternion
	{
		internal Vector3 e;
		/// <summary>
		/// Here default(Quaternion) holds zero angles and so is the identity; in Unity,
		/// default(Quaternion) is all zeros, not identity.
		/// </summary>
		public static Quaternion identity { get { return default(Quaternion); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { e = new Vector3(x, y, z) }; }
		public Vector3 eulerAngles { get { return new Vector3(N(e.x), N(e.y), N(e.z)); } }
		static float N(float a) { return (a % 360 + 360) % 360; }
	}

	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one, le;
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();

		// Setting the parent keeps the world position, rotation and scale, as the engine does.
		public Transform parent
		{
			get { return p; }
			set
			{
				if (value == null) value = null; // a destroyed transform counts as none
				if (value == p) return;
				World(out Vector3 wp, out Vector3 ws);
				Vector3 wr = We();
				if (p != null) p.kids.Remove(this);
				p = value;
				if (p != null) p.kids.Add(this);
				position = wp;
				ls = p == null ? ws : Div(ws, p.lossyScale);
				le = p == null ? wr : wr - p.We();
				Host.Sync(go);
			}
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { World(out Vector3 w, out Vector3 s); return w; }
			set { lp = p == null ? value : Div(value - p.position, p.lossyScale); }
		}
		public Vector3 lossyScale { get { World(out Vector3 w, out Vector3 s); return s; } }
		public Quaternion localRotation { get { return new Quaternion { e = le }; } set { le = value.e; } }
		public Quaternion rotation
		{
			get { return new Quaternion { e = We() }; }
			set { le = p == null ? value.e : value.e - p.We(); }
		}
		public void Rotate(float x, float y, float z) { le += new Vector3(x, y, z); }

		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }

		void World(out Vector3 pos, out Vector3 scale)
		{
			if (p == null) { pos = lp; scale = ls; return; }
			p.World(out Vector3 pp, out Vector3 ps);
			pos = pp + Vector3.Scale(ps, lp);
			scale = Vector3.Scale(ps, ls);
		}
		/// <summary>
		/// World rotation sums Euler angles up the chain; Unity multiplies quaternions, so results
		/// agree only for rotations about one shared axis.
		/// </summary>
		Vector3 We() { return p == null ? le : p.We() + le; }
		static float D(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
	}
}
