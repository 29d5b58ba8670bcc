/*
 * Samples points on an ellipse in the local XZ plane between startAngle and endAngle, then chains
 * them into Segments that carry cumulative length fractions. GetPoint returns the point at a given
 * fraction of path length by binary-searching those segments and interpolating inside the one
 * found. The points are recomputed on enable and whenever Width or Depth actually changes. Other
 * public fields take effect only at the next recomputation. Gizmos draw each segment and each
 * point's axes in local space.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Geometry
{
	public class EllipticalPath : MonoBehaviour, IPath
	{
		public enum PolarDirection
		{
			ClockWise = 0,
			AntiClockWise = 1
		}

		public int pointNumber = 40;
		
		public float startAngle = 0;
		
		public float endAngle = 180;
		
		private float _width = 40.0f;

		public float Width
		{
			get { return this._width; }
			set
			{
				// Recomputes only when the value differs, so setting the same width costs nothing.
				if (this._width != value) {
					this._width = value;
					this.ComputePoints ();
				}
			}
		}

		private float _depth = 20.0f;

		public float Depth
		{
			get { return this._depth; }
			set
			{
				if (this._depth != value) {
					this._depth = value;
					this.ComputePoints ();
				}
			}
		}

		public PolarDirection Direction;
		
		private Segment[] _segments;

		private float _pathLenght;

		public float PathLenght
		{
			get { return this._pathLenght; }
		}

		void OnEnable()
		{
			this.ComputePoints();
		}

		public Point GetPoint(float perc)
		{
			// Returns null when no segment covers perc, such as values outside 0 to 1.
			Point ret = null;
			Segment seg = this.GetSegment(perc);
			
			if (seg != null) {
				float relPerc = seg.GetRelativePerc(perc);
				ret = seg.Lerp(relPerc);
			}
			
			return ret;
		}

		private Vector3 PointFromAngle(float alpha)
		{
			float cosAlpha = Mathf.Cos(alpha);
			float sinAlpha = Mathf.Sin(alpha);
			
			// From parametric equations of ellipse (relative to plane)
			// from center of ellipse c
			// ( x(alpha), _, y(alpha) ) = c + ( a * cos(alpha), 0.0, b * sin(alpha) )

			float num = Mathf.Pow(cosAlpha * Depth, 2);
			float den = Mathf.Pow(sinAlpha * Width, 2);
			
			// The point on the ellipse at polar angle alpha lies at radius Width*Depth*_y, with
			// Width along x and Depth along z. At alpha 0 this gives (Width, 0, 0), and at 90
			// degrees it gives (0, 0, Depth).
			float _y = 1f / Mathf.Sqrt(num + den);
			
			float x = _y * Depth * Width * cosAlpha;
			float z = _y * Depth * Width * sinAlpha;
			
			return new Vector3(x, 0.0f, z);
		}

		private void ComputePoints()
		{
			if (pointNumber > 0) {
				List<Point> points = new List<Point>();

				float sAngle = Mathf.Deg2Rad * this.startAngle;
				float eAngle = Mathf.Deg2Rad * this.endAngle;
				// The step divides the span by pointNumber, but only pointNumber points are made,
				// so the last point falls one step short of endAngle. From 0 to 180 degrees with
				// 40 points, the step is 4.5 degrees and the last point is at 175.5.
				float dAngle = Mathf.Abs(eAngle - sAngle) / this.pointNumber;
				
				// Anticlockwise starts half a turn later and steps backward. From 0 to 180 degrees
				// with 40 points, the angles run from 180 down to 4.5.
				if (this.Direction == PolarDirection.AntiClockWise) {
					sAngle += Mathf.PI;
					eAngle += Mathf.PI;
					dAngle = -dAngle;
				}

				float crrAlpha = sAngle;
				
				for (int i = 0; i < this.pointNumber; i++) {
					
					Vector3 point = this.PointFromAngle(crrAlpha);
					crrAlpha += dAngle;
					
					// The -1 fraction is a placeholder that GetSegments overwrites with the real
					// cumulative fraction.
					points.Add (new Point(point, -1));
				}

				this._segments = Segment.GetSegments (points.ToArray (), ref this._pathLenght);
			}
		}

		/// <summary>
		/// Binary search that relies on the segments being ordered by ascending start fraction.
		/// Range.CompareTo returns 0 when the value lies within a segment's inclusive bounds, and
		/// negative when the search must move right. Returns null when nothing matches, including
		/// when there are no segments.
		/// </summary>
		public Segment GetSegment(float xCoordinate)
		{
			int min = 0;
			int max = this._segments.Length - 1;
			
			while (min <= max) {
				int mid = (min + max) / 2;
				int compareResult = this._segments[mid].CompareTo(xCoordinate);

				if (compareResult == 0) {
					return this._segments[mid];
				}

				if (compareResult < 0) {
					min = mid + 1;
				} else if (compareResult > 0) {
					max = mid - 1;
				}
			}
			
			return null;
		}

		private void OnDrawGizmos()
		{
			float rayLength = 0.3f;
			Gizmos.color = Color.blue;
			Gizmos.matrix = transform.localToWorldMatrix;
			
			// Runs once per segment, since pointNumber points yield pointNumber - 1 segments.
			for (int i = 0; i < this.pointNumber - 1; i++) {
				Gizmos.color = Color.blue;
				
				Segment seg = this._segments[i];
				
				Gizmos.DrawLine(seg.PointA.Position, seg.PointB.Position);

				Gizmos.color = Color.white;
				Gizmos.DrawRay(seg.PointA.Position, seg.PointA.Forward * rayLength);

				if (i == this.pointNumber - 1) {
					Gizmos.DrawRay(seg.PointB.Position, seg.PointB.Forward * rayLength);
				}

				Gizmos.color = Color.red;
				Gizmos.DrawRay(seg.PointA.Position, seg.PointA.Right * rayLength);
				
				if (i == this.pointNumber - 1) {
					Gizmos.DrawRay(seg.PointB.Position, seg.PointB.Right * rayLength);
				}
				
				
				Gizmos.color = Color.green;
				Gizmos.DrawRay(seg.PointA.Position, seg.PointA.Up * rayLength);
				
				if (i == this.pointNumber - 1) {
					Gizmos.DrawRay(seg.PointB.Position, seg.PointB.Up * rayLength);
				}
			}
		}
	}
}
