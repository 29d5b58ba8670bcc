/*
 * A straight piece between two Points, whose start and end are the Perc values of those points.
 * GetSegments chains an array of points so that neighbouring segments share the same Point object.
 * It sums the total length and rewrites each point's Perc as its cumulative length fraction. It
 * also sets each point's Rotation to face along the segment arriving at it.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Geometry
{
	[System.Serializable]
	public class Segment : Range
	{
		public Point PointA;

		public Point PointB;

		public float Length;

		public float PercLength;

		private Quaternion _rotation;

		public Segment(Point pA, Point pB)
		{
			this.PointA = pA;
			this.PointB = pB;

			this.Init ();
		}

		private void Init()
		{
			this._rotation = Quaternion.LookRotation ((this.PointB.Position - this.PointA.Position).normalized, Vector3.up);
			this.Length = Vector3.Distance (this.PointA.Position, this.PointB.Position);
		}

		public float GetRelativePerc(float perc)
		{
			// Maps a path fraction into this segment. With start 0.2 and end 0.4, a perc of 0.3
			// gives 0.5.
			float res = (perc - this.start) / (this.end - this.start);
			return res;
		}

		public Point Lerp(float perc)
		{
			Point point = new Point (Vector3.Lerp (this.PointA.Position, this.PointB.Position, perc), Quaternion.Lerp (this.PointA.Rotation, this.PointB.Rotation, perc), Mathf.Lerp (this.PointA.Perc, this.PointB.Perc, perc));
			return point;
		}

		public Vector3 up
		{
			get { return _rotation * Vector3.up; }
		}
		
		public Vector3 forward
		{
			get { return _rotation * Vector3.forward; }
		}

		public Vector3 right
		{
			get { return _rotation * Vector3.right; }
		}

		public override float start
		{
			get { return this.PointA.Perc; }
		}
		
		public override float end
		{
			get { return this.PointB.Perc; }
		}

		public static Segment[] GetSegments(Point[] points, ref float pathLenght)
		{
			int n = points.Length;
			// Needs at least one point, and a single point yields no segments.
			Segment[] ret = new Segment[n - 1];

			pathLenght = 0.0f;
			for (int i = 0; i < n - 1; i++) {
				Segment seg = new Segment (points [i], points [i + 1]);
				ret [i] = seg;
				pathLenght += seg.Length;
			}

			float lenghtSum = 0.0f;
			Quaternion rot = Quaternion.identity;
			for (int i = 0; i < ret.Length; i++) {
				Segment segment = ret [i];

				// With segment lengths 1 and 3, the point fractions become 0, 0.25 and 1.
				segment.PointA.Perc = lenghtSum / pathLenght;
				segment.PointA.Rotation = rot;

				lenghtSum += segment.Length;
				segment.PointB.Perc = lenghtSum / pathLenght;

				// The first segment gives both of its ends its own facing. Each later PointA
				// already received the previous segment's facing through rot, so only PointB is
				// set.
				if (i == 0) {
					rot = segment._rotation;
					segment.PointA.Rotation = segment._rotation;
					segment.PointB.Rotation = segment._rotation;
				} else {
					rot = segment._rotation;
					segment.PointB.Rotation = rot;
				}

			}

			return ret;
		}
	}
}
