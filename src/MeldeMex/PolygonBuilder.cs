using System;
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

namespace MeldeMex
{
	/// <summary>
	/// Set operations for PolygonSet, with clipping and triangulation handed to Clipper2. Winding
	/// rule: Merge, Carve and Intersect fill by non-zero winding, RemoveClippingAndRedundancy by
	/// positive winding; all four return outer boundaries counterclockwise (positive Area) and
	/// holes clockwise (negative Area). GetConvex returns counterclockwise hulls; BuildMesh's
	/// triangles are clockwise seen from +y, Unity's front faces.
	/// </summary>
	public static class PolygonBuilder
	{
		// Decimals that Clipper2 keeps of each coordinate: its finest, near float precision.
		private const int Precision = 8;

		public static Polygon[] Merge (Polygon[] a, Polygon[] b)
		{
			return ToPolygons (Clipper.Union (ToPaths (a), ToPaths (b), FillRule.NonZero, Precision));
		}

		public static Polygon[] Carve (Polygon[] a, Polygon[] b)
		{
			return ToPolygons (Clipper.Difference (ToPaths (a), ToPaths (b), FillRule.NonZero, Precision));
		}

		public static Polygon[] Intersect (Polygon[] a, Polygon[] b)
		{
			return ToPolygons (Clipper.Intersect (ToPaths (a), ToPaths (b), FillRule.NonZero, Precision));
		}

		/// <summary>
		/// The union of the set with itself: overlaps merged, self-crossings resolved and polygons
		/// inside others dropped. Positive fill drops the clockwise loops that Polygon.Grow leaves
		/// at the corners of a shrunk outline.
		/// </summary>
		public static Polygon[] RemoveClippingAndRedundancy (Polygon[] polygons)
		{
			return ToPolygons (Clipper.Union (ToPaths (polygons), new PathsD (), FillRule.Positive, Precision));
		}

		public static Polygon[] RemovePolygonsWithoutArea (Polygon[] polygons)
		{
			return Array.FindAll (polygons, polygon => polygon.Area () != 0);
		}

		/// <summary>
		/// The hull of each outer (counterclockwise) polygon; holes are dropped.
		/// </summary>
		public static Polygon[] GetConvex (Polygon[] polygons)
		{
			List<Polygon> hulls = new List<Polygon> ();
			foreach (Polygon polygon in polygons) {
				if (polygon.Area () > 0) {
					hulls.Add (ConvexHull (polygon.corners));
				}
			}
			return hulls.ToArray ();
		}

		/// <summary>
		/// Monotone chain: the lower hull left to right, then the upper hull right to left, each
		/// keeping only left turns.
		/// </summary>
		private static Polygon ConvexHull (Vector2[] corners)
		{
			Vector2[] sorted = (Vector2[])corners.Clone ();
			Array.Sort (sorted, (p, q) => p.x != q.x ? p.x.CompareTo (q.x) : p.y.CompareTo (q.y));
			List<Vector2> hull = new List<Vector2> ();
			for (int pass = 0; pass < 2; pass++) {
				int start = hull.Count;
				foreach (Vector2 v in sorted) {
					while (hull.Count >= start + 2 && Math2D.Orientation (hull [hull.Count - 2], hull [hull.Count - 1], v) <= 0) {
						hull.RemoveAt (hull.Count - 1);
					}
					hull.Add (v);
				}
				// The chain's last corner starts the other chain.
				hull.RemoveAt (hull.Count - 1);
				Array.Reverse (sorted);
			}
			return new Polygon (hull);
		}

		/// <summary>
		/// Triangulates the filled area, holes left open, into the XZ plane at y = 0.
		/// </summary>
		public static Mesh BuildMesh (Polygon[] polygons)
		{
			PathsD triangles;
			Clipper.Triangulate (ToPaths (polygons), Precision, out triangles, true);
			Mesh mesh = new Mesh ();
			mesh.vertices = new Vector3[triangles.Count * 3];
			mesh.triangles = new int[triangles.Count * 3];
			for (int i = 0; i < triangles.Count; i++) {
				Polygon triangle = ToPolygons (new PathsD { triangles [i] }) [0];
				if (triangle.Area () > 0) {
					triangle.Invert ();
				}
				for (int k = 0; k < 3; k++) {
					mesh.vertices [i * 3 + k] = new Vector3 (triangle.corners [k].x, 0, triangle.corners [k].y);
					mesh.triangles [i * 3 + k] = i * 3 + k;
				}
			}
			return mesh;
		}

		private static PathsD ToPaths (Polygon[] polygons)
		{
			PathsD paths = new PathsD ();
			foreach (Polygon polygon in polygons) {
				PathD path = new PathD ();
				foreach (Vector2 corner in polygon.corners) {
					path.Add (new PointD (corner.x, corner.y));
				}
				paths.Add (path);
			}
			return paths;
		}

		private static Polygon[] ToPolygons (PathsD paths)
		{
			return paths.ConvertAll (path => new Polygon (path.ConvertAll (p => new Vector2 ((float)p.x, (float)p.y)))).ToArray ();
		}
	}
}
