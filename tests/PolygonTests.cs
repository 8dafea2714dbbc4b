/*
 * Checks the 2D math helpers, the Polygon queries and edits, and the PolygonSet boolean operations
 * against hand-computed values, mostly on a 4 by 4 counter-clockwise square. Small factories turn
 * flat x,y lists into points, polygons and sets, so each case reads as coordinates. Areas are
 * signed: counter-clockwise outlines are positive and reversed or hole outlines negative, which
 * several assertions use to tell them apart. The assembly attribute stops tests from running in
 * parallel, since the game tests share static engine state.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using MeldeMex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class PolygonTests {

	static Vector2 V (float x, float y) {
		return new Vector2 (x, y);
	}

	/// <summary>
	/// Pairs the flat list as (x0,y0),(x1,y1)…; an odd trailing value is dropped by the integer
	/// division.
	/// </summary>
	static Polygon Poly (params float[] xy) {
		return new Polygon (Enumerable.Range (0, xy.Length / 2).Select (i => V (xy [2 * i], xy [2 * i + 1])).ToArray ());
	}

	/// <summary>
	/// Corners (0,0),(4,0),(4,4),(0,4): counter-clockwise, so edge 1 is x=4 and edge 3 runs from
	/// (0,4) down to (0,0).
	/// </summary>
	static Polygon Square () {
		return Poly (0, 0, 4, 0, 4, 4, 0, 4);
	}

	static PolygonSet Set (params Polygon[] polygons) {
		return PolygonSet.CreatePolygonSet (polygons);
	}

	[Fact]
	public void Math2DGivesTurnsCrossesDotsAndAngles () {
		Vector2 right = V (1, 0), up = V (0, 1), down = V (0, -1);
		// Orientation is the signed doubled area of the three points: (0,0),(1,0),(1,1) turns left
		// and gives 1.
		Assert.Equal (1, Math2D.Orientation (V (0, 0), right, V (1, 1)));
		Assert.Equal (-1, Math2D.OrientationF (V (1, 1), right, V (0, 0)));
		Assert.Equal (1, Math2D.Cross (right, up));
		Assert.Equal (-1, Math2D.CrossF (up, right));
		Assert.Equal (2, Math2D.Dot (V (1, 1), V (1, 1)));
		Assert.Equal (-Math.PI / 2, Math2D.Angle (right, down), 6);
		// Angle gives -π/2 from right to down; AngleAbs wraps it to 3π/2.
		Assert.Equal (3 * Math.PI / 2, Math2D.AngleAbs (right, down), 6);
		Assert.Equal (-Mathf.PI / 2, Math2D.AngleF (right, down), 6);
		Assert.Equal (3 * Mathf.PI / 2, Math2D.AngleAbsF (right, down), 5);
		// AngleTan gives the tangent of the turn: 1 for 45° up and -1 for 45° down.
		Assert.Equal (1, Math2D.AngleTan (right, V (1, 1)), 6);
		Assert.Equal (-1, Math2D.AngleTanF (right, V (1, -1)), 6);
	}

	[Fact]
	public void VertexInsideTriangleTakesEitherWindingTheBoundaryAndDegenerateTriangles () {
		Vector2 a = V (0, 0), b = V (4, 0), c = V (0, 4);
		Assert.True (Math2D.VertexInsideTriangle (V (1, 1), a, b, c));
		Assert.True (Math2D.VertexInsideTriangle (V (1, 1), a, c, b));
		// (2,2) lies on the hypotenuse and counts as inside; (3,3) is beyond it.
		Assert.True (Math2D.VertexInsideTriangle (V (2, 2), a, b, c));
		Assert.False (Math2D.VertexInsideTriangle (V (3, 3), a, b, c));
		// For the flat triangle (0,0),(4,0),(2,0), only points on its line count.
		Assert.True (Math2D.VertexInsideTriangle (V (1, 0), a, b, V (2, 0)));
		Assert.False (Math2D.VertexInsideTriangle (V (1, 1), a, b, V (2, 0)));
	}

	[Fact]
	public void SegmentTestsFindEdgeCrossings () {
		Polygon square = Square ();
		Assert.True (square.CheckEdgeCollision (V (2, 2), V (6, 2)));
		Assert.False (square.CheckEdgeCollision (V (1, 1), V (3, 3)));
		// The segment ends exactly on edge 1, so the closed test counts it and the open one does
		// not.
		Assert.True (square.CheckEdgeCollision (V (2, 2), V (4, 2)));
		Assert.False (square.CheckEdgeCollisionOpen (V (2, 2), V (4, 2)));
		Assert.True (square.CheckEdgeCollisionOpen (V (2, 2), V (6, 2)));
		System.Collections.Generic.List<Polygon.EdgeCollision> hits;
		// The line y=1 from x=-1 to 5 crosses edges 3 and 1. On edge 3 the hit (0,1) is 1 from the
		// start and 3/4 of the way from (0,4), so t is 0.75; edge 1 is hit 5 along.
		Assert.Equal (2, square.GetCollisions (V (-1, 1), V (5, 1), out hits));
		Polygon.EdgeCollision left = hits.Single (h => h.edge == 3);
		Assert.Equal (V (0, 1), left.intersection);
		Assert.Equal (1, left.distance, 5);
		Assert.Equal (0.75f, left.t, 5);
		Assert.Equal (5, hits.Single (h => h.edge == 1).distance, 5);
	}

	[Fact]
	public void PointTestsTellInsideEdgeAndClosestPoint () {
		Polygon square = Square ();
		Assert.True (square.CheckInside (V (2, 2)));
		Assert.False (square.CheckInside (V (5, 2)));
		Assert.Equal (1, square.CheckInsideOrEdge (V (2, 2)));
		Assert.Equal (0, square.CheckInsideOrEdge (V (4, 2)));
		Assert.Equal (-1, square.CheckInsideOrEdge (V (5, 2)));
		float distance2, t;
		int edge;
		// (6,1) projects onto edge 1 at (4,1): squared distance 2² = 4, and t = 1/4 up the edge
		// from (4,0).
		Assert.Equal (V (4, 1), square.ClosestEdgePoint (V (6, 1), out distance2, out edge, out t));
		Assert.Equal (4, distance2);
		Assert.Equal (1, edge);
		Assert.Equal (0.25f, t);
	}

	[Fact]
	public void EmptyPolygonsAndZeroLengthEdgesAreHandled () {
		Polygon empty = new Polygon ();
		Assert.False (empty.CheckEdgeCollision (V (0, 0), V (1, 1)));
		Assert.False (empty.CheckInside (V (0, 0)));
		Assert.Equal (-1, empty.CheckInsideOrEdge (V (0, 0)));
		float distance2, t;
		int edge;
		// With no edges the query point comes back unchanged, with edge -1 and infinite distance.
		Assert.Equal (V (1, 1), empty.ClosestEdgePoint (V (1, 1), out distance2, out edge, out t));
		Assert.Equal (-1, edge);
		Assert.Equal (float.PositiveInfinity, distance2);
		Assert.Equal (0, empty.Area ());
		// Edge 1 is zero length, from (4,0) to (4,0); the closest point (4,0.5) is reported on
		// edge 2.
		Polygon doubled = Poly (0, 0, 4, 0, 4, 0, 4, 4, 0, 4);
		Assert.Equal (V (4, 0.5f), doubled.ClosestEdgePoint (V (5, 0.5f), out distance2, out edge, out t));
		Assert.Equal (2, edge);
	}

	[Fact]
	public void MeasuresFollowTheWinding () {
		Polygon square = Square ();
		Assert.Equal (16, square.Area ());
		Assert.Equal (16, square.Perimeter ());
		Assert.Equal (1, square.Revolutions (), 5);
		// Invert reverses the corner order, so (0,4) comes first and area and revolutions change
		// sign.
		square.Invert ();
		Assert.Equal (V (0, 4), square.corners [0]);
		Assert.Equal (-16, square.Area ());
		Assert.Equal (-1, square.Revolutions (), 5);
		// Two corners enclose nothing and give a perimeter of 0.
		Assert.Equal (0, Poly (0, 0, 1, 1).Perimeter ());
	}

	[Fact]
	public void EditsMoveGrowCleanAndChangeCorners () {
		Polygon square = Square ();
		Matrix4x4 move = Matrix4x4.identity;
		// m03 and m23 move x and z; polygon y follows 3D z, so the first corner moves to (1,2).
		move.m03 = 1;
		move.m23 = 2;
		square.Transform (move);
		Assert.Equal (V (1, 2), square.corners [0]);
		Polygon grown = Square ();
		// Each right-angle corner becomes two, joined by an edge tangent to the unit circle about
		// it, which puts corner 0 at (-1, -(√2-1)) = (-1, -0.41421).
		grown.Grow (1);
		Assert.Equal (8, grown.corners.Length);
		Assert.Equal (-1, grown.corners [0].x, 5);
		Assert.Equal (-0.41421f, grown.corners [0].y, 4);
		Polygon shrunk = Square ();
		shrunk.Grow (-1);
		Assert.Equal (8, shrunk.corners.Length);
		Assert.True (shrunk.Area () > 0);
		// The collinear (2,0) and the spike out to (6,4) both go, leaving the plain square.
		Polygon spiky = Poly (0, 0, 2, 0, 4, 0, 4, 4, 6, 4, 4, 4, 0, 4);
		spiky.CleanVertices ();
		Assert.Equal (Square ().corners, spiky.corners);
		Polygon edited = Square ();
		edited.DuplicateCorner (1);
		Assert.Equal (new[] {V (0, 0), V (4, 0), V (4, 0), V (4, 4), V (0, 4)}, edited.corners);
		edited.DeleteCorner (0);
		Assert.Equal (new[] {V (4, 0), V (4, 0), V (4, 4), V (0, 4)}, edited.corners);
	}

	[Fact]
	public void GrowPlacesMitreBevelRoundAndConcaveCorners () {
		// The two 45° turns take one mitred corner each and the three right angles two each,
		// giving 8; the mitre at (4,0) lands at 4 + tan 22.5° = 4.41421 on y=-1.
		Polygon mitred = Poly (0, 0, 4, 0, 6, 2, 6, 6, 0, 6);
		mitred.Grow (1);
		Assert.Equal (8, mitred.corners.Length);
		Assert.Contains (mitred.corners, c => Math.Abs (c.y + 1) < 1e-5 && Math.Abs (c.x - 4.41421f) < 1e-4);
		// An equilateral triangle's 120° turns give three corners each, 9 in all.
		Polygon round = Poly (0, 0, 2, 0, 1, 1.7320508f);
		round.Grow (1);
		Assert.Equal (9, round.corners.Length);
		// The five convex corners give two each; the concave corner at (2,2) keeps the two offset
		// endpoints (2,3) and (3,2), making 12.
		Polygon concave = Poly (0, 0, 4, 0, 4, 2, 2, 2, 2, 4, 0, 4);
		concave.Grow (1);
		Assert.Equal (12, concave.corners.Length);
		Assert.Contains (V (2, 3), concave.corners);
		Assert.Contains (V (3, 2), concave.corners);
		// The zero-width spike to (8,2) has its grown tip at 8 + 2/√3 ≈ 9.1547, farther than the
		// grow distance of 1.
		Polygon spike = Poly (0, 0, 4, 0, 4, 2, 8, 2, 4, 2, 4, 4, 0, 4);
		spike.Grow (1);
		Assert.Contains (spike.corners, c => Math.Abs (c.x - 9.1547f) < 1e-4 && Math.Abs (c.y - 2) < 1e-5);
	}

	[Fact]
	public void CleanVerticesDropsSpikesAndCollinearCornersAcrossTheWrap () {
		// (0,2) is collinear with its neighbours only across the wrap from last to first.
		Polygon wrap = Poly (0, 0, 4, 0, 4, 4, 0, 4, 0, 2);
		wrap.CleanVertices ();
		Assert.Equal (Square ().corners, wrap.corners);
		Polygon first = Poly (2, 0, 4, 0, 4, 4, 0, 4, 0, 0);
		first.CleanVertices ();
		Assert.Equal (new[] {V (4, 0), V (4, 4), V (0, 4), V (0, 0)}, first.corners);
		// The spike runs through the first corner (6,0), and the closing (4,0) repeats corner 1,
		// so cleaning must work across the wrap to reach 4 corners and area 16.
		Polygon spikeAtStart = Poly (6, 0, 4, 0, 4, 4, 0, 4, 0, 0, 4, 0);
		spikeAtStart.CleanVertices ();
		Assert.Equal (16, spikeAtStart.Area ());
		Assert.Equal (4, spikeAtStart.corners.Length);
	}

	[Fact]
	public void SavesAndLoadsThroughISerializable () {
		// Round trip: GetObjectData fills the info and the serialization constructor reads the
		// same corners back.
		SerializationInfo info = new SerializationInfo (typeof(Polygon), new FormatterConverter ());
		Square ().GetObjectData (info, new StreamingContext ());
		Assert.Equal (Square ().corners, new Polygon (info, new StreamingContext ()).corners);
	}

	[Fact]
	public void DrawsEachEdgeInTheXZPlane () {
		TextWriter console = Console.Out;
		StringWriter drawn = new StringWriter ();
		Console.SetOut (drawn);
		Polygon triangle = Poly (0, 0, 1, 0, 0, 2);
		triangle.DrawGizmo ();
		Matrix4x4 up = Matrix4x4.identity;
		up.m13 = 3;
		triangle.DrawDebug (up);
		Console.SetOut (console);
		// Three edges each for the gizmo and the debug draw give 6 lines. Each pass starts at the
		// edge from the last corner (0,2) to (0,0), with polygon y drawn on world z and m13
		// lifting the debug lines to y=3.
		string[] lines = drawn.ToString ().Split ('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal (6, lines.Length);
		Assert.StartsWith ("Gizmo (0, 0, 2) (0, 0, 0)", lines [0]);
		Assert.StartsWith ("DrawLine (0, 3, 2) (0, 3, 0) RGBA(0.5, 1, 0.5, 1)", lines [3]);
	}

	[Fact]
	public void PolygonSetCombinesGrowsCleansAndMeshes () {
		PolygonSet set = PolygonSet.CreatePolygonSet ();
		Assert.Equal (0, set.Length);
		set = Set (Square ());
		Assert.Equal (16, set [0].Area ());
		int enumerated = 0;
		foreach (Polygon polygon in set) {
			enumerated++;
		}
		Assert.Equal (1, enumerated);
		PolygonSet other = Set (Poly (2, 2, 6, 2, 6, 6, 2, 6));
		// The two squares overlap in a 2 by 2 region: 16 + 16 - 4 = 28; carving leaves 16 - 4 = 12
		// and intersecting leaves 4.
		set.Merge (other);
		Assert.Equal (28, set [0].Area (), 4);
		set = Set (Square ());
		set.Carve (other);
		Assert.Equal (12, set [0].Area (), 4);
		set = Set (Square ());
		set.Intersect (other);
		Assert.Equal (4, set [0].Area (), 4);
		set = Set (Square ());
		// Shrinking by 1 leaves a 2 by 2 square. Growing back adds the 8 by 1 strips along the
		// perimeter and rounded corners worth 8·tan 22.5°: 4 + 8 + 3.3137 = 15.3137.
		set.Shrink (1);
		Assert.Single (set.polygons);
		Assert.Equal (4, set [0].Area (), 4);
		set.Grow (1);
		Assert.Equal (15.3137f, set [0].Area (), 3);
		// Cleaning drops the collinear (2,0) and also the flat second polygon, so one set member
		// is left.
		set = Set (Poly (0, 0, 2, 0, 4, 0, 4, 4, 0, 4), Poly (0, 0, 1, 0, 2, 0));
		set.Clean ();
		Assert.Equal (Square ().corners, set [0].corners);
		Assert.Equal (1, set.Length);
		// The small triangle lies inside the square and is absorbed; the 3 by 3 square overlaps by
		// 1, so 16 + 9 - 1 = 24.
		set = Set (Square (), Poly (1, 1, 2, 1, 2, 2), Poly (3, 3, 6, 3, 6, 6, 3, 6));
		set.Fix ();
		Assert.Equal (24, set [0].Area (), 4);
		Assert.Equal (1, set.Length);
		set = Set (Poly (0, 0, 4, 0, 4, 2, 2, 2, 2, 4, 0, 4));
		// The hull of the L shape of area 12 adds the triangle (2,2),(4,2),(2,4), bringing it to
		// 14.
		set.MakeConvex ();
		Assert.Equal (14, set [0].Area (), 4);
		// Six corners mesh into four triangles, that is 12 indices.
		Assert.Equal (12, Set (Poly (0, 0, 4, 0, 4, 2, 2, 2, 2, 4, 0, 4)).BuildMesh ().triangles.Length);
	}

	[Fact]
	public void CarvingInsideCutsAHoleThatTheMeshLeavesOpenAndTheHullDrops () {
		PolygonSet set = Set (Square ());
		set.Carve (Set (Poly (1, 1, 3, 1, 3, 3, 1, 3)));
		// The hole comes back as a second outline with negative area -4 next to the 16 outer
		// square.
		Assert.Equal (new[] {16f, -4f}, set.polygons.Select (p => (float)Math.Round (p.Area (), 4)).OrderByDescending (a => a));
		Mesh mesh = set.BuildMesh ();
		float area = 0;
		for (int i = 0; i < mesh.triangles.Length; i += 3) {
			Vector3[] v = mesh.triangles.Skip (i).Take (3).Select (k => mesh.vertices [k]).ToArray ();
			Assert.True (v.All (p => p.y == 0));
			// Triangles lie at y=0; their x,z orientation is negative and summing them gives 16 -
			// 4 = 12, so the hole stays open.
			float twice = Math2D.OrientationF (V (v [0].x, v [0].z), V (v [1].x, v [1].z), V (v [2].x, v [2].z));
			Assert.True (twice < 0);
			area -= twice / 2;
		}
		Assert.Equal (12, area, 4);
		// The convex hull ignores the hole and leaves the full square.
		set.MakeConvex ();
		Assert.Single (set.polygons);
		Assert.Equal (16, set [0].Area (), 4);
	}

	[Fact]
	public void IntersectingDisjointSetsGivesNone () {
		PolygonSet set = Set (Square ());
		// A triangle far off the square leaves no polygons at all, not an empty one.
		set.Intersect (Set (Poly (10, 10, 11, 10, 11, 11)));
		Assert.Equal (0, set.Length);
	}
}
