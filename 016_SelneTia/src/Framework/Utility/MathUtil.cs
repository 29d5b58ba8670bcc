/*
 * Static helpers for angles, points and rectangles in 2D, plus component-wise vector arithmetic.
 * Wrap folds a value into a range by stepping across the boundary. The rect helpers clamp a point
 * into a rect, project from its center onto its border, or snap a point to the nearest edge.
 */
using UnityEngine;

namespace SelneTia.Framework.Utility
{
	public static class MathUtil
	{
		public static float WrapAngle(float angle)
		{
			return Wrap(angle, 0, 360);
		}

		public static float Wrap(float value, float minimum, float maximum)
		{
			// Both bounds are inclusive. Wrap(-30, 0, 360) gives 330, Wrap(400, 0, 360) gives 40,
			// and 360 stays 360. A value far outside repeats the loop, so -400 becomes -40 and
			// then 320.
			while (value < minimum)
			{
				float difference = Mathf.Abs(minimum - value);
				value = maximum - difference;
			}

			while (value > maximum)
			{
				float difference = Mathf.Abs(value - maximum);
				value = minimum + difference;
			}

			return value;
		}

		public static bool Intersects(Vector2 vector, Rect rect)
		{
			// Points exactly on an edge count as inside.
			if (vector.x >= rect.x && vector.x <= rect.x + rect.width && vector.y >= rect.y && vector.y <= rect.y + rect.height)
			{
				return true;
			}
			return false;
		}

		public static Vector2 ClampPosToRect(Vector2 pos, Rect rect)
		{
			// Each axis is clamped on its own, so a point beyond a corner lands on that corner.
			if (pos.x < rect.xMin)
			{
				pos.x = rect.xMin;
			}
			else if (pos.x > rect.xMax)
			{
				pos.x = rect.xMax;
			}

			if (pos.y < rect.yMin)
			{
				pos.y = rect.yMin;
			}
			else if (pos.y > rect.yMax)
			{
				pos.y = rect.yMax;
			}

			return pos;
		}

		public static Vector2 GetIntersectionPointFromRectCenterToPoint(Rect rect, Vector2 pos)
		{
			// Example: rect (0,0,4,2) has center (2,1). For pos (6,2), posFromCenter is (4,1) and
			// halfSize is (2,1). The slope 0.25 is not above the ratio 0.5, so the vector is
			// scaled by 2/4, giving (2,0.5). The result (4,1.5) lies on the right edge.
			Vector2 posFromCenter				= pos - rect.center;
			Vector2 halfSize					= rect.size / 2f;
			
			if(Mathf.Approximately(halfSize.x, 0f) || Mathf.Approximately(halfSize.y, 0f))
			{
				//So if half of the size of the rect is 0 for any reason, we return the center
				return rect.center;
			}
			
			// A point straight above or below the center is scaled on y only, which avoids
			// dividing by a zero x.
			if(Mathf.Approximately(posFromCenter.x, 0f) && !Mathf.Approximately(posFromCenter.y, 0f))
			{
				posFromCenter					*= halfSize.y / Mathf.Abs(posFromCenter.y);
			}
			else if(posFromCenter.magnitude > float.Epsilon)
			{
				float angle						= Mathf.Abs(posFromCenter.y / posFromCenter.x);
				float rectRatio					= rect.height / rect.width;
				
				if(angle > rectRatio)
				{
					posFromCenter				*= halfSize.y / Mathf.Abs(posFromCenter.y);
				}
				else
				{
					posFromCenter				*= halfSize.x / Mathf.Abs(posFromCenter.x);
				}
			}
			
			// When pos equals the center, neither branch scales, so the center itself is returned.
			return rect.center + posFromCenter;
		}

		public static Vector2 SetPointToClosestPointOnRect(Vector2 pos, Rect rect)
		{
			//We only support point in the rect
			pos								= ClampPosToRect(pos, rect);
			//This code could be optimised but quite unreadable. I would argue that optimisation here
			//is premature.
			float closestLeft				= Mathf.Abs(rect.xMin - pos.x);
			float closestRight				= Mathf.Abs(rect.xMax - pos.x);
			float closestBottom				= Mathf.Abs(rect.yMin - pos.y);
			float closestTop				= Mathf.Abs(rect.yMax - pos.y);
			// The point was clamped into the rect first. closestRightSide is true when the left
			// edge is nearer, and closestTopSide is true when the bottom edge is nearer.
			bool closestRightSide			= closestLeft < closestRight;
			bool closestTopSide				= closestBottom < closestTop;
			
			// Only one coordinate moves, onto the nearer of the chosen vertical and horizontal
			// edges. Ties go to the horizontal edge. Example: rect (0,0,10,10) and pos (2,7) give
			// distances left 2, right 8, bottom 7, top 3, so x becomes 0 and the result is (0,7).
			if(closestRightSide)
			{
				if(closestTopSide)
				{
					if(closestLeft < closestBottom)
					{
						pos.x				= rect.xMin;
					}
					else
					{
						pos.y				= rect.yMin;
					}
				}
				else
				{
					if(closestLeft < closestTop)
					{
						pos.x				= rect.xMin;
					}
					else
					{
						pos.y				= rect.yMax;
					}
				}
			}
			else
			{
				if(closestTopSide)
				{
					if(closestRight < closestBottom)
					{
						pos.x				= rect.xMax;
					}
					else
					{
						pos.y				= rect.yMin;
					}
				}
				else
				{
					if(closestRight < closestTop)
					{
						pos.x				= rect.xMax;
					}
					else
					{
						pos.y				= rect.yMax;
					}
				}
			}
			
			return pos;
		}

		public static Vector2 VectorCrossMultiply(Vector2 vectorA, Vector2 vectorB)
		{
			// Multiplies component by component, so (1,2) and (3,4) give (3,8).
			return new Vector2(vectorA.x * vectorB.x, vectorA.y * vectorB.y);
		}

		public static Vector3 VectorCrossMultiply(Vector3 vectorA, Vector3 vectorB)
		{
			return new Vector3(vectorA.x * vectorB.x, vectorA.y * vectorB.y, vectorA.z * vectorB.z);
		}

		public static Vector2 VectorCrossDivide(Vector2 vectorA, Vector2 vectorB)
		{
			// A zero component in vectorB gives infinity or NaN in that component, following float
			// division.
			return new Vector2(vectorA.x / vectorB.x, vectorA.y / vectorB.y);
		}

		public static Vector3 VectorCrossDivide(Vector3 vectorA, Vector3 vectorB)
		{
			return new Vector3(vectorA.x / vectorB.x, vectorA.y / vectorB.y, vectorA.z / vectorB.z);
		}

		public static Vector2 Rotate(Vector2 vector, float radians)
		{
			// Rotates counterclockwise. For example, (1,0) rotated by π/2 gives about (0,1).
			var a			= Mathf.Sin(radians);
			var b			= Mathf.Cos(radians);

			return new Vector2(b * vector.x - a * vector.y, a * vector.x + b * vector.y);
		}

		public static float Remap(float value, float from1, float to1, float from2, float to2)
		{
			// Linear and unclamped. Remap(5, 0, 10, 100, 200) gives 150, and a value of 15 gives
			// 250. If from1 equals to1, it divides by zero.
			return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
		}
	}
}
