// The MeldeMex library's example: two polygons from the command line, each as "x,y x,y ...",
// through Merge, Carve, Intersect, Grow and BuildMesh.
using System;
using System.Globalization;
using System.Linq;
using MeldeMex;
using UnityEngine;

public static class Program {

	/// <summary>
	/// Runs each operation on its own new set built from the first, so the first set and the other
	/// operations keep their input, then prints the mesh's triangle count.
	/// </summary>
	public static int Main (string[] args) {
		PolygonSet first, second;
		// A missing argument and a badly formed corner both land in the catch, which prints usage
		// and exits with 1.
		try {
			first = Parse (args [0]);
			second = Parse (args [1]);
		} catch (Exception) {
			Console.Error.WriteLine ("usage: Polygons \"x,y x,y ...\" \"x,y x,y ...\"");
			return 1;
		}
		Print ("Merge", Apply (first, s => s.Merge (second)));
		Print ("Carve", Apply (first, s => s.Carve (second)));
		Print ("Intersect", Apply (first, s => s.Intersect (second)));
		Print ("Grow 1", Apply (first, s => s.Grow (1)));
		Console.WriteLine ("Mesh of the first: " + first.BuildMesh ().triangles.Length / 3 + " triangles");
		return 0;
	}

	private static PolygonSet Parse (string text) {
		// Splits on spaces, dropping empty pieces, then on commas: "1,2 3,4 0,5" gives (1,2),
		// (3,4), (0,5); the invariant culture keeps the dot as the decimal separator.
		Vector2[] corners = text.Split (' ', StringSplitOptions.RemoveEmptyEntries).Select (pair => {
			string[] xy = pair.Split (',');
			if (xy.Length != 2) {
				throw new FormatException ();
			}
			return new Vector2 (float.Parse (xy [0], CultureInfo.InvariantCulture), float.Parse (xy [1], CultureInfo.InvariantCulture));
		}).ToArray ();
		// Fewer than three corners enclose no area, so they are treated as a format error.
		if (corners.Length < 3) {
			throw new FormatException ();
		}
		return PolygonSet.CreatePolygonSet (new[] {new Polygon (corners)});
	}

	private static PolygonSet Apply (PolygonSet set, Action<PolygonSet> operation) {
		// The operation's return value, if any, is discarded; the result is read back from this
		// new set.
		PolygonSet result = PolygonSet.CreatePolygonSet (set.polygons.Select (p => new Polygon (p)).ToArray ());
		operation (result);
		return result;
	}

	private static void Print (string name, PolygonSet set) {
		// Areas are summed signed, so a clockwise hole, negative per PolygonBuilder, subtracts
		// from the total.
		Console.WriteLine (name + ": area " + set.polygons.Sum (p => p.Area ()));
		foreach (Polygon polygon in set) {
			Console.WriteLine ("  " + string.Join (" ", polygon.corners));
		}
	}
}
