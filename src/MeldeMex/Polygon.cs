/*
 * Holds a closed 2D polygon as corners, with an implied edge from the last corner back to the
 * first. Most loops start prev at the last corner so the first pass handles that edge, and an edge
 * is numbered by its start corner. Crossing tests, point-in-polygon by crossing parity, nearest
 * boundary point, area, perimeter and turning count read the corners, while Transform, Grow,
 * CleanVertices, Invert and the corner edits rewrite them. Corners map to the XZ plane as (x, 0,
 * y), and serialization stores them as an n×2 float array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace MeldeMex
{
	[Serializable]
	public class Polygon: ISerializable
	{
		#region Fields

		public Vector2[] corners;

		#endregion

		#region Constructors

		public Polygon ()
		{
			corners = new Vector2[0];
		}

		public Polygon (Vector2[] corners)
		{
			this.corners = new Vector2[corners.Length];
			corners.CopyTo (this.corners, 0);
		}

		public Polygon (Polygon polygon) : this (polygon.corners)
		{
		}

		public Polygon (List<Vector2> cornerList)
		{
			corners = cornerList.ToArray ();
		}

		public Polygon (SerializationInfo info, StreamingContext context)
		{
			float[,] arr = (float[,])info.GetValue ("corners", typeof(float[,]));
			corners = new Vector2[arr.GetLength (0)];
			for (int i = 0; i < corners.Length; i++) {
				corners [i] = new Vector2 (arr [i, 0], arr [i, 1]);
			}
		}

		#endregion

		#region Methods

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			float[,] arr = new float[corners.Length, 2];
			for (int i = 0; i < corners.Length; i++) {
				arr [i, 0] = corners [i].x;
				arr [i, 1] = corners [i].y;
			}
			info.AddValue ("corners", arr, typeof(float[,]));
		}

		/// <summary>
		/// Relative to src, CrossF(corner, d) gives each corner's side of the line through src and
		/// dst. An edge whose ends give a product ≤ 0 meets that line at t = start / (start - end),
		/// and counts if the point projects into [0, |d|²]. For src (0,0), dst (2,0) and edge
		/// (1,-1)→(1,1): start is 2, end is -2, t is 0.5, the point is (1,0) and its projection is
		/// 2, so true.
		/// </summary>
		public bool CheckEdgeCollision (Vector2 src, Vector2 dst)
		{
			if (corners.Length == 0) {
				return false;
			}
			Vector2 d = dst - src;
			Vector2 prev = corners [corners.Length - 1] - src;
			Vector2 pp;
			float dSq = d.sqrMagnitude;
			float end = Math2D.CrossF (prev, d);
			for (int i = 0; i < corners.Length; i++) {
				pp = prev;
				prev = corners [i] - src;
				float start = end;
				end = Math2D.CrossF (prev, d);
				if (end * start <= 0) {
					Vector2 n = pp + (prev - pp) * start / (start - end);
					float side = Vector2.Dot (n, d);
					if (side >= 0 && side <= dSq) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Ignores contact at the segment's ends. An edge is skipped when its clamped closest point
		/// (Vector2.Lerp clamps t) matches src, the origin here, or d, and a crossing must project
		/// strictly inside (0, |d|²).
		/// </summary>
		public bool CheckEdgeCollisionOpen (Vector2 src, Vector2 dst)
		{
			if (corners.Length == 0) {
				return false;
			}
			Vector2 d = dst - src;
			Vector2 prev = corners [corners.Length - 1] - src;
			Vector2 pp;
			float dSq = d.sqrMagnitude;
			float end = Math2D.CrossF (prev, d);
			for (int i = 0; i < corners.Length; i++) {
				pp = prev;
				prev = corners [i] - src;
				float start = end;
				end = Math2D.CrossF (prev, d);
				Vector2 e = prev - pp;
				if (Vector2.Lerp (pp, prev, Vector2.Dot (e, -pp) / e.sqrMagnitude) == Vector2.zero) {
					continue;
				}
				if (Vector2.Lerp (pp, prev, Vector2.Dot (e, d - pp) / e.sqrMagnitude) == d) {
					continue;
				}
				if (end * start <= 0) {
					Vector2 n = pp + (prev - pp) * start / (start - end);
					float side = Vector2.Dot (n, d);
					if (side > 0 && side < dSq) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Lists every crossing in edge order, not by distance. Each point lies on the src–dst
		/// line, so side / dMag is its distance from src, and at i = 0 the edge starts at the last
		/// corner.
		/// </summary>
		public int GetCollisions (Vector2 src, Vector2 dst, out List<EdgeCollision> collList)
		{
			collList = new List<EdgeCollision> ();
			if (corners.Length == 0) {
				return 0;
			}
			Vector2 d = dst - src;
			Vector2 prev = corners [corners.Length - 1] - src;
			Vector2 pp;
			float dSq = d.sqrMagnitude;
			float dMag = Mathf.Sqrt (dSq);
			float end = Math2D.CrossF (prev, d);
			for (int i = 0; i < corners.Length; i++) {

				pp = prev;
				prev = corners [i] - src;
				float start = end;
				end = Math2D.CrossF (prev, d);
				if (end * start <= 0) {
					// line intersects
					float intersectT = start / (start - end);
					Vector2 n = pp + (prev - pp) * intersectT;
					float side = Vector2.Dot (n, d);
					if (side >= 0 && side <= dSq) {
						// segment intersects (believe n is on segment)
						int edge = (i != 0 ? i : (corners.Length)) - 1;
						collList.Add (new EdgeCollision (n + src, side / dMag, edge, intersectT));
					}
				}
			}
			return collList.Count;
		}

		/// <summary>
		/// Even-odd test with a ray from point toward +y: an edge counts if it straddles the
		/// vertical through point and meets it above, and the half-open x ≤ 0 test counts a corner
		/// on that vertical once. In the unit square, (0.5,0.5) is crossed only by the top edge, at
		/// 0.5, so it is inside.
		/// </summary>
		public bool CheckInside (Vector2 point)
		{
			if (corners.Length == 0) {
				return false;
			}
			int wn = 0;
			Vector2 prev = corners [corners.Length - 1] - point;
			for (int i = 0; i < corners.Length; i++) {
				Vector2 pp = prev;
				prev = corners [i] - point;
				if (prev.x <= 0 != pp.x <= 0) {
					float n = pp.y + (prev.y - pp.y) * pp.x / (pp.x - prev.x);
					if (n > 0) {
						wn++;
					}
				}
			}
			return !(wn % 2 == 0);
		}

		/// <summary>
		/// Returns 1 inside, 0 when point lies on an edge, and -1 outside or with no corners. A
		/// point is on an edge when the edge's clamped closest point matches it within Unity's
		/// Vector2 equality tolerance.
		/// </summary>
		public int CheckInsideOrEdge (Vector2 point)
		{
			if (corners.Length == 0) {
				return -1;
			}
			int wn = 0;
			Vector2 prev = corners [corners.Length - 1] - point;
			for (int i = 0; i < corners.Length; i++) {
				Vector2 pp = prev;
				prev = corners [i] - point;
				var line = prev - pp;
				if (Vector2.Lerp (pp, prev, -Vector2.Dot (line, pp) / line.sqrMagnitude) == Vector2.zero) {
					return 0;
				}
				if (prev.x <= 0 != pp.x <= 0) {
					float n = pp.y + (prev.y - pp.y) * pp.x / (pp.x - prev.x);
					if (n > 0) {
						wn++;
					}
				}
			}
			return (wn % 2 != 0) ? 1 : -1;
		}

		public Vector2 ClosestEdgePoint (Vector2 point)
		{
			int edgeDump;
			float tDump;
			float dstDump;
			return ClosestEdgePoint (point, out dstDump, out edgeDump, out tDump);
		}

		public Vector2 ClosestEdgePoint (Vector2 point, out float distance2)
		{
			int edgeDump;
			float tDump;
			return ClosestEdgePoint (point, out distance2, out edgeDump, out tDump);
		}

		/// <summary>
		/// Projects point onto each edge with t clamped to [0, 1] and keeps the nearest, preferring
		/// the earlier edge on ties; distance2 is squared. With no corners it returns point with
		/// distance2 = +∞ and edge = -1.
		/// </summary>
		public Vector2 ClosestEdgePoint (Vector2 point, out float distance2, out int edge, out float t)
		{
			Vector2 ret = point;
			distance2 = float.PositiveInfinity;
			edge = -1;
			t = 0;
			if (corners.Length == 0) {
				return point;
			}
			Vector2 pp;
			Vector2 prev = corners [corners.Length - 1];
			for (int i = 0; i < corners.Length; i++) {
				pp = prev;
				prev = corners [i];
				Vector2 p = point - pp;
				Vector2 c = prev - pp;
				float tc = Mathf.Clamp01 (Vector2.Dot (p, c) / c.sqrMagnitude);
				Vector2 n = pp + c * tc;
				float d = (n - point).sqrMagnitude;
				if (d < distance2) {
					ret = n;
					distance2 = d;
					edge = (i == 0 ? corners.Length : i) - 1;
					t = tc;
				}
			}
			return ret;
		}

		/// <summary>
		/// Lifts each corner to (x, 0, y), applies the matrix as an affine transform and keeps x
		/// and z, dropping the resulting y.
		/// </summary>
		public void Transform (Matrix4x4 transformMatrix)
		{
			for (int i = 0; i < corners.Length; i++) {
				var v = transformMatrix.MultiplyPoint3x4 (new Vector3 (corners [i].x, 0, corners [i].y));
				corners [i] = new Vector2 (v.x, v.z);
			}
		}

		/// <summary>
		/// Sums the Mathf.DeltaAngle turns, each in [-180, 180], over all corners and divides by
		/// 360. prevAngle starts on the edge into the last corner, so that corner's turn is counted
		/// first. A counterclockwise square turns +90 four times, giving 1.
		/// </summary>
		public float Revolutions ()
		{
			if (corners.Length < 3) {
				return 0;
			}
			Vector2 pp = corners [corners.Length - 2];
			Vector2 prev = corners [corners.Length - 1];
			float prevAngle = Mathf.Atan2 (prev.y - pp.y, prev.x - pp.x) * Mathf.Rad2Deg;
			float totalRevolution = 0;
			for (int i = 0; i < corners.Length; i++) {
				pp = prev;
				prev = corners [i];
				float ppAngle = prevAngle;
				prevAngle = Mathf.Atan2 (prev.y - pp.y, prev.x - pp.x) * Mathf.Rad2Deg;
				totalRevolution += Mathf.DeltaAngle (ppAngle, prevAngle);
			}
			return totalRevolution / 360;
		}

		/// <summary>
		/// Fans out from corners[0], adding twice each triangle's signed area. For (0,0), (1,0),
		/// (1,1), (0,1) both triangles add 1, so the area is 1, and clockwise order gives -1.
		/// </summary>
		public float Area ()
		{
			if (corners.Length < 3) {
				return 0;
			}
			Vector2 n;
			Vector2 prev = corners [1];
			Vector2 pp = corners [0];
			float twiceArea = 0;
			for (int i = 2; i < corners.Length; i++) {
				n = prev;
				prev = corners [i];
				twiceArea += Math2D.CrossF (n - pp, prev - n);
			}
			return twiceArea * 0.5f;
		}

		public float Perimeter ()
		{
			if (corners.Length < 3) {
				return 0;
			}
			Vector2 pp;
			Vector2 prev = corners [corners.Length - 1];
			float tally = 0;
			for (int i = 0; i < corners.Length; i++) {
				pp = prev;
				prev = corners [i];
				tally += Vector2.Distance (pp, prev);
			}
			return tally;
		}

		public void Invert ()
		{
			int h = corners.Length / 2;
			int i = 0;
			int j = corners.Length - 1;
			while (i < h) {
				Vector2 p = corners [i];
				corners [i] = corners [j];
				corners [j] = p;
				i++;
				j--;
			}
		}

		/// <summary>
		/// Offsets each edge outward by radius along its right-hand normal, which points outward
		/// for counterclockwise polygons. Zero-length edges are skipped. Shrinking walks the loop
		/// backwards and then inverts, so the original winding is kept.
		/// </summary>
		public void Grow (float radius)
		{
			if (corners.Length < 2 || radius == 0) {
				return;
			}
			List<Vector2> newCorners = new List<Vector2> ();
			if (radius > 0) {
				Vector2 pp;
				// Normal of the closing edge, so that at i = 0 pp is the incoming edge's normal
				// and prev the outgoing one.
				Vector2 prev = new Vector2 (corners [0].y - corners [corners.Length - 1].y, corners [corners.Length - 1].x - corners [0].x).normalized;
				for (int i = 0; i < corners.Length; i++) {
					int j = i < corners.Length - 1 ? i + 1 : 0;
					pp = prev;
					Vector2 v = corners [j] - corners [i];
					Vector2 normal = new Vector2 (v.y, -v.x).normalized;
					// Zero-length edges normalize to zero. Skipping them without updating prev
					// carries the last real normal on, so repeated corners are grown once.
					if (normal == Vector2.zero) {
						continue;
					}
					prev = normal;
					if (pp == Vector2.zero) {
						continue;
					}
					newCorners.AddRange (GetGrownCorners (corners [i], pp, prev, radius));
				}
				corners = newCorners.ToArray ();
			} else {
				radius = -radius;
				Vector2 pp;
				Vector2 prev = new Vector2 (corners [corners.Length - 1].y - corners [0].y, corners [0].x - corners [corners.Length - 1].x).normalized;
				for (int i = corners.Length - 1; i >= 0; i--) {
					int j = i > 0 ? i - 1 : corners.Length - 1;
					pp = prev;
					Vector2 v = corners [j] - corners [i];
					Vector2 normal = new Vector2 (v.y, -v.x).normalized;
					if (normal == Vector2.zero) {
						continue;
					}
					prev = normal;
					if (pp == Vector2.zero) {
						continue;
					}
					newCorners.AddRange (GetGrownCorners (corners [i], pp, prev, radius));
				}
				corners = newCorners.ToArray ();
				Invert ();
			}
		}

		/// <summary>
		/// Picks offset points from the signed turn dAngle between the normals. A negative turn
		/// gives both edges' offset ends, under 60° gives one miter point, under 120° two, and
		/// otherwise three. Each point is scaled by radius / Dot(normal, point) so that it lies on
		/// that edge's offset line.
		/// </summary>
		private static Vector2[] GetGrownCorners (Vector2 corner, Vector2 normal0, Vector2 normal1, float radius)
		{
			float dAngle = Mathf.Atan2 (Math2D.CrossF (normal0, normal1), Vector2.Dot (normal0, normal1)) * Mathf.Rad2Deg;
			Vector2[] cn;
			if (dAngle < 0) {
				cn = new Vector2[2];
				cn [0] = normal0 * radius;
				cn [1] = normal1 * radius;
			} else if (dAngle < 60) {
				cn = new Vector2[1];
				cn [0] = normal0 + normal1;
				cn [0] *= radius / Vector2.Dot (normal0, cn [0]);
			} else if (dAngle < 120) {
				cn = new Vector2[2];
				// For normals (0,-1) and (1,0), a 90° turn, cn[0] becomes (0.414, -1)·radius: on
				// the first offset line, tan 22.5° past the corner.
				Vector2 n = (normal0 + normal1).normalized;
				cn [0] = normal0 + n;
				cn [0] *= radius / Vector2.Dot (normal0, cn [0]);
				cn [1] = normal1 + n;
				cn [1] *= radius / Vector2.Dot (normal1, cn [1]);
			} else {
				cn = new Vector2[3];
				Vector2 normalN = normal0 + normal1;
				// Normals that are exactly opposite (a 180° turn) sum to zero, so normal0 turned a
				// quarter counterclockwise, the way out past the spike's tip, is the middle direction.
				if (normalN == Vector2.zero) {
					normalN = new Vector2 (-normal0.y, normal0.x);
				} else {
					normalN = normalN.normalized;
				}
				// cn[0] and cn[2] are the bisector turned back and forward by a third of the turn,
				// each set on its own offset line, while cn[1] sits on the bisector at cn[0]'s
				// length.
				float dAngleM = dAngle / 3 * Mathf.Deg2Rad;
				Vector2 perpAngle = new Vector2 (Mathf.Cos (dAngleM), Mathf.Sin (dAngleM));
				cn [0] = new Vector2 (perpAngle.x * normalN.x + perpAngle.y * normalN.y, perpAngle.x * normalN.y - perpAngle.y * normalN.x);
				cn [0] *= radius / Vector2.Dot (normal0, cn [0]);
				cn [1] = normalN * cn [0].magnitude;
				cn [2] = new Vector2 (perpAngle.x * normalN.x - perpAngle.y * normalN.y, perpAngle.x * normalN.y + perpAngle.y * normalN.x);
				cn [2] *= radius / Vector2.Dot (normal1, cn [2]);
			}
			for (int i = 0; i < cn.Length; i++) {
				cn [i] += corner;
			}
			return cn;
		}

		/// <summary>
		/// Drops corners whose triangle with the last kept corner v and the next corner has area at
		/// most minArea, which is doubled because OrientationF gives twice the area. For example,
		/// (0,0), (1,0), (2,0), (2,1), (0,1) loses (1,0).
		/// </summary>
		public void CleanVertices (float minArea = 0.00001f)
		{
			minArea *= 2;
			if (corners.Length < 3) {
				return;
			}
			Vector2[] newCorners = new Vector2[corners.Length];
			int i = 1;
			int p = 0;
			int n = 0;
			int m = corners.Length - 1;
			Vector2 v = corners [m];
			while (p < m) {
				if (Mathf.Abs (Math2D.OrientationF (v, corners [p], corners [i])) > minArea) {
					v = corners [p];
					newCorners [n] = v;
					n++;
				} else {
					// Here the path went out to corners[p] and straight back, so the last kept
					// corner goes too: from newCorners, or from the end via m if none is kept yet.
					if (v == corners [i]) {
						if (n > 0) {
							n--;
						} else {
							m--;
						}
						if (n > 0) {
							v = newCorners [n - 1];
						} else {
							v = corners [m];
						}
					}
				}
				p = i;
				i++;
			}
			newCorners [n] = corners [m];
			int r = 0;
			// The last corner was added untested. While the seam corner is degenerate it is
			// dropped, and if the new last corner equals the first kept one, that one is dropped
			// via r and the check repeats.
			while (n > r && Mathf.Abs (Math2D.OrientationF (newCorners [n - 1], newCorners [n], newCorners [r])) <= minArea) {
				n--;
				if (newCorners [n] == newCorners [r]) {
					r++;
				} else {
					break;
				}
			}
			Vector2[] goodCorners = new Vector2[n - r + 1];
			for (int k = r; k <= n; k++) {
				goodCorners [k - r] = newCorners [k];
			}
			corners = goodCorners;
		}

		/// <summary>
		/// index must be valid; otherwise every corner is written into the shorter array and the
		/// last write throws.
		/// </summary>
		public void DeleteCorner (int index)
		{
			Vector2[] cor = new Vector2[corners.Length - 1];
			int j = 0;
			for (int i = 0; i < corners.Length; i++) {
				if (i != index) {
					cor [j++] = corners [i];
				}
			}
			corners = cor;
		}

		public void DuplicateCorner (int index)
		{
			Vector2[] cor = new Vector2[corners.Length + 1];
			int j = 0;
			for (int i = 0; i < corners.Length; i++) {
				cor [j++] = corners [i];
				if (i == index) {
					cor [j++] = corners [i];
				}
			}
			corners = cor;
		}

		/// <summary>
		/// Draws the edges at y = 0 in the XZ plane; Gizmos calls draw only inside a gizmo callback
		/// such as OnDrawGizmos.
		/// </summary>
		public void DrawGizmo ()
		{
			if (corners.Length > 0) {
				var prev = corners [corners.Length - 1];
				foreach (var cur in corners) {
					Gizmos.DrawLine (new Vector3 (prev.x, 0, prev.y), new Vector3 (cur.x, 0, cur.y));
					prev = cur;
				}
			}
		}

		public void DrawDebug ()
		{
			DrawDebug (Matrix4x4.identity);
		}

		public void DrawDebug (Matrix4x4 m)
		{
			if (corners.Length > 0) {
				var prev = new Vector3 (corners [corners.Length - 1].x, 0, corners [corners.Length - 1].y);
				prev = m.MultiplyPoint3x4 (prev);
				foreach (var cur in corners) {
					var v = m.MultiplyPoint3x4 (new Vector3 (cur.x, 0, cur.y));
					Debug.DrawLine (prev, v, new Color (0.5f, 1, 0.5f));
					prev = v;
				}
			}
		}

		#endregion

		#region Collision

		/// <summary>
		/// One crossing from GetCollisions; t is the fraction along the edge from its start corner.
		/// </summary>
		public class EdgeCollision
		{
			public Vector2 intersection;

			public float distance;

			public int edge;
			//index of pp

			public float t;

			public EdgeCollision (Vector2 intersection, float distance, int edge, float t)
			{
				this.intersection = intersection;
				this.distance = distance;
				this.edge = edge;
				this.t = t;
			}
		}

		#endregion
	}
}
