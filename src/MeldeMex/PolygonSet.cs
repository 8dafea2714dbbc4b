/*
 * Keeps an array of Polygon as a Unity asset and runs geometric operations on it. Each operation
 * passes the current array, and another set's array when there is one, to PolygonBuilder and
 * stores the returned array in the field, so the object changes in place.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System;

namespace MeldeMex
{
	[Serializable]
	public class PolygonSet : ScriptableObject
	{
		// PROPERTIES
		public Polygon[] polygons = new Polygon[0];

		// SUBSCRIPTS
		public Polygon this[int index] {
			get {
				return polygons[index];
			}
		}

		// ENUMERATORS
		public IEnumerator GetEnumerator() {
			// When the array is null this returns null rather than an empty enumerator.
			return polygons != null ? polygons.GetEnumerator() : null;
		}

		// Number of polygons in this PolygonSet
		public int Length {
			get {
				// A null array counts as zero polygons.
				return polygons != null ? polygons.Length : 0;
			}
		}

		public static PolygonSet CreatePolygonSet(Polygon[] polygons = null)
		{
			var obj = ScriptableObject.CreateInstance<PolygonSet>();
			if(polygons != null) {
				// The caller's array is stored by reference, not copied.
				obj.polygons = polygons;
			}
			return obj;
		}

		// OPERATIONS
		public void Merge(PolygonSet other) {
			polygons = PolygonBuilder.Merge(this.polygons, other.polygons);
		}

		public void Carve(PolygonSet other) {
			polygons = PolygonBuilder.Carve(this.polygons, other.polygons);
		}

		public void Intersect(PolygonSet other) {
			polygons = PolygonBuilder.Intersect(this.polygons, other.polygons);
		}

		public void Grow(float radius) {
			// Move the line outwards or inwards depending on the sign of the radius given. This can be directly applied to the entire set of polygons
			if(radius == 0f)
				return;

			// Each polygon is copied before growing, so the old array stays unchanged until the
			// field is replaced.
			List<Polygon> newPolys = new List<Polygon>(this.polygons.Length);
			for(int i = 0; i < this.polygons.Length; i++) {
				var newPoly = new Polygon(this.polygons[i]);
				newPoly.Grow(radius);
				newPoly.CleanVertices(1e-05f);
				newPolys.Add(newPoly);
			}
			polygons = PolygonBuilder.RemoveClippingAndRedundancy(newPolys.ToArray());
		}

		public void Shrink(float radius) {
			// Shrinking by 2 grows by -2, so the sign is handled only in Grow.
			Grow(-radius);
		}
		public void Clean() {
			// Unlike Grow, this cleans the existing polygon objects in place.
			foreach(var poly in polygons) {
				poly.CleanVertices(1e-05f);
			}
			polygons = PolygonBuilder.RemovePolygonsWithoutArea(polygons);
		}

		public void Fix() {
			polygons = PolygonBuilder.RemoveClippingAndRedundancy(polygons);
		}

		public void MakeConvex() {
			polygons = PolygonBuilder.GetConvex(polygons);
		}

		public Mesh BuildMesh() {
			return PolygonBuilder.BuildMesh(polygons);
		}
	}
}
