/*
 * Holds a position, an orientation and a fraction along a path. It derives its local axes from the
 * rotation, converts itself between a transform's local and world space, and finds closest points
 * between forward lines.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Geometry
{
	[System.Serializable]
	public class Point
	{
		public Vector3 Position;

		public Quaternion Rotation;

		public Vector3 Up
		{
			get { return this.Rotation * Vector3.up; }
		}
		
		public Vector3 Forward
		{
			get { return this.Rotation * Vector3.forward; }
		}

		public Vector3 Right
		{
			get { return this.Rotation * Vector3.right; }
		}

		public float Perc;

		public Point(Vector3 pos, float prc)
		{
			this.Position = pos;
			this.Perc = prc;
			this.Rotation = Quaternion.identity;
		}

		public Point(Vector3 pos, Quaternion rot, float prc)
		{
			this.Position = pos;
			this.Perc = prc;
			this.Rotation = rot;
		}

		/// <summary>
		/// Closest point on this point's forward line to the other point's forward line, using the
		/// standard two-line solution. t1 is the distance along this forward direction. Returns
		/// false and leaves closestPoint untouched when the directions are parallel, which makes
		/// the denominator zero.
		/// </summary>
		public bool ClosestPositionOnDirection(Point other, ref Vector3 closestPoint)
		{
			float d1d1 = Vector3.Dot(this.Forward, this.Forward);
			float d1d2 = Vector3.Dot(this.Forward, other.Forward);
			float d2d2 = Vector3.Dot(other.Forward, other.Forward);
			
			float denom = d1d1 * d2d2 - d1d2 * d1d2;
			if (denom != 0) {
				Vector3 r = this.Position - other.Position;

				float d1r = Vector3.Dot(this.Forward, r);
				float d2r = Vector3.Dot(other.Forward, r);

				float t1 = (d1d2 * d2r - d1r * d2d2) / denom;

				closestPoint = this.Position + this.Forward * t1;

				return true;
			}

			return false;
		}

		public Point GlobalToLocal(Transform transform)
		{
			Vector3 newPosition = transform.InverseTransformPoint(this.Position);
			// Only the rotation is undone for orientation, while the position also passes through
			// the transform's scale. The path fraction is copied unchanged.
			Quaternion newRotation = Quaternion.Inverse(transform.rotation) * this.Rotation;
			return new Point(newPosition, newRotation, this.Perc);
		}

		public Point LocalToGlobal(Transform transform)
		{
			Vector3 newPosition = transform.TransformPoint(this.Position);
			Quaternion newRotation = transform.rotation * this.Rotation;
			return new Point(newPosition, newRotation, this.Perc);
		}
	}
}
