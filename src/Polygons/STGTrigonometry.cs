/*
 * Static 2D geometry helpers over Unity vectors. MergePolygons converts SPolygon vertices to
 * ClipperLib integer paths and unions a list of subject polygons with one clip polygon. It then
 * turns each result path back into a new SPolygon through SetVertex, reading Clipper's vertices in
 * reverse. LineIntersection tests two finite segments, GetPolygonCentroid applies the shoelace
 * centroid formula, and PointInTriangle uses sign-normalized barycentric values.
 */
using UnityEngine;
using System.Collections.Generic;
using ClipperLib;

namespace Polygons
{
	public class STGTrigonometry 
	{
		/// <summary>
		/// Reused for every result path; this works because SetVertex copies the points into the
		/// polygon's own list before the next Clear.
		/// </summary>
		static List<Vector2> list_points_path_merged = new List<Vector2>(); 

		/// <summary>
		/// Wraps the first polygon in a one-element list so both overloads share the same union
		/// code.
		/// </summary>
		public static List<SPolygon> MergePolygons(SPolygon _polygon_1, SPolygon _polygon_2) {
			List<SPolygon> _list_polygons = new List<SPolygon>();
			_list_polygons.Add (_polygon_1);
			return MergePolygons (_list_polygons, _polygon_2);
		}

		public static List<SPolygon> MergePolygons(List<SPolygon> _list_polygons, SPolygon _polygon_2){

			// Clipper needs integers, so each float is scaled and truncated, keeping five
			// decimals: 1.234567 becomes 123456 and returns as 1.23456. Coordinates must stay
			// within about ±21474 for the scaled value to fit in an int.
			float float_multiplier = 100000.0f;
			List<List<IntPoint>> solution = new List<List<IntPoint>> ();

			List<List<IntPoint>> subj = new List<List<IntPoint>> (_list_polygons.Count);
			for (int j = 0; j < _list_polygons.Count; j++) {
				subj.Add (new List<IntPoint> (_list_polygons [j].ListVertex.Count));
				for (int i = 0; i < _list_polygons[j].ListVertex.Count; i++) {
					int float_x = (int)(_list_polygons [j].ListVertex [i].x * float_multiplier);
					int float_y = (int)(_list_polygons [j].ListVertex [i].y * float_multiplier);
					subj [j].Add (new IntPoint(float_x, float_y));
				}

			}

			List<List<IntPoint>> clip = new List<List<IntPoint>> (1);
			clip.Add(new List<IntPoint>(_polygon_2.ListVertex.Count));
			for(int i = 0; i < _polygon_2.ListVertex.Count; i++){
				int float_x_1 = (int)(_polygon_2.ListVertex[i].x * float_multiplier);
				int float_y_1 = (int)(_polygon_2.ListVertex[i].y * float_multiplier);
				clip[0].Add(new IntPoint(float_x_1, float_y_1));
			}
			
			Clipper c = new Clipper ();
			// Even-odd fill is applied to subject and clip sets separately, so an area covered by
			// two subject polygons counts as outside the subject set.
			c.AddPaths(subj, PolyType.ptSubject, true);
			c.AddPaths(clip, PolyType.ptClip, true);
			c.Execute(ClipType.ctUnion, solution, PolyFillType.pftEvenOdd);
			List<SPolygon> list_polygons_to_return = new List<SPolygon> ();
			for (int i = 0; i < solution.Count; i++) {	
				list_points_path_merged.Clear ();
				// Reading backwards reverses each path's winding before SetVertex, which keeps
				// that order and adds the closing edge.
				for (int j = solution [i].Count - 1; j >= 0; j--) {
					list_points_path_merged.Add (new Vector2 (solution [i] [j].X / float_multiplier, solution [i] [j].Y / float_multiplier));
				}
				list_polygons_to_return.Add (new SPolygon ());
				list_polygons_to_return [list_polygons_to_return.Count - 1].SetVertex (list_points_path_merged);
			}
			return list_polygons_to_return;
		}

		public static bool LineIntersection(SEdge _line_1, SEdge _line_2, ref Vector2 intersection) {
			return LineIntersection (_line_1.vert_from, _line_1.vert_to, _line_2.vert_from, _line_2.vert_to, ref intersection);
		}
		/// <summary>
		/// Writes intersection only when returning true. A2 and B2 run from p4 to p3. Example:
		/// (0,0)-(2,2) and (0,2)-(2,0) pass the range tests and give deltaA = -4, C3 = -4 and delta
		/// = -8, so both ratios are 0.5 and the point is (1,1).
		/// </summary>
		public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
		{
			// Get X extent of first line - points : p1 to p2
			float A1 = p2.x-p1.x;

			// Get X extent of second line - points : p3 to p4
			float A2 = p3.x-p4.x;

			// initialize temporary variables
			float B1,B2,minX1,maxX1,minY1,maxY1,C1,C2,C3,delta,deltaA;

			// Find Min and Max X for first segment 
			if(A1 < 0)  {
				minX1 = p2.x;
				maxX1 = p1.x;
			}  else {
				maxX1 = p2.x;
				minX1 = p1.x;
			}
			// Check if the X ranges of both segments overlap
			if(A2 > 0){
				// The comparisons are inclusive, so segments touching only at an endpoint reach
				// the exact test.
				if (maxX1 < p4.x ||  p3.x < minX1)
					return false;
			}else{
				if (maxX1 < p3.x ||  p4.x < minX1)
					return false;
			}

			// Get Y extent of both lines
			B1 = p2.y - p1.y;
			B2 = p3.y - p4.y; 

			// Find Min and Max Y for first segment 
			if(B1 < 0) {
				minY1 = p2.y;
				maxY1 = p1.y;
			} else {
				maxY1 = p2.y;
				minY1 = p1.y;
			}
			// Check if the Y ranges of both segments overlap
			if(B2 > 0){
				if (maxY1 < p4.y ||  p3.y < minY1)
					return false;
			}else{
				if (maxY1 < p3.y ||  p4.y < minY1)
					return false;
			}

			//Cross product vectors
			C1 = p1.x - p3.x;            C2 = p1.y - p3.y;
			// deltaA / delta is the position along p1-p2 and C3 / delta the position along the
			// second segment; the sign-aware tests below keep each ratio within [0, 1] without
			// dividing.
			deltaA = B2 * C1 - A2 * C2;

			// Get delta of both lines
			delta = B1 * A2 - A1 * B2;

			if(delta > 0){
				if(deltaA < 0 ||  deltaA > delta ){
					return false;
				}
			} else {
				if (deltaA > 0 ||  deltaA < delta) {
					return false;
				}
			}

			C3 = A1 * C2 - B1 * C1;

			if(delta > 0){
				if(C3 < 0 ||  C3 > delta ){
					return false;
				}
			} else {
				if (C3 > 0 ||  C3 < delta) {
					return false;
				}
			}

			// Parallel lines
			if (delta == 0.0f) {
				// Parallel and collinear segments both give delta 0, so overlapping collinear
				// segments return false too.
				return false;		
			}

			// Find intersection point
			float tmp = deltaA * A1;
			intersection.x = p1.x + tmp / delta;
			tmp = deltaA * B1;
			intersection.y = p1.y + tmp / delta;

			return true;
		}

		/// <summary>
		/// Only the first vertexCount entries are read. The winding does not matter, since the area
		/// and the sums change sign together. Unit square (0,0),(1,0),(1,1),(0,1): terms 0, 1, 1, 0
		/// give area 1 and sums 3 and 3, so the centroid is (0.5,0.5). A zero-area ring divides by
		/// zero and yields a non-finite result.
		/// </summary>
		public static Vector2 GetPolygonCentroid(List<Vector2> _vertex, int vertexCount)
		{
			Vector2 centroid = Vector2.zero;	
			float signedArea = 0.0f;
			float x0 = 0.0f;
			float y0 = 0.0f;
			float x1 = 0.0f;
			float y1 = 0.0f;
			float a = 0.0f;  
			int i = 0;
			
			for (i = 0; i < vertexCount-1; i++) 	
			{
				// Current vertex
				x0 = _vertex[i].x;
				y0 = _vertex[i].y;
				
				// Next vertex
				x1 = _vertex[i+1].x;
				y1 = _vertex[i+1].y;
				
				// Partial signed area
				a = x0*y1 - x1*y0;
				signedArea += a;
				
				// Centroid
				centroid.x += (x0 + x1)*a;
				centroid.y += (y0 + y1)*a;
			}
			
			// Last vertex
			x0 = _vertex[i].x;
			y0 = _vertex[i].y;
			x1 = _vertex[0].x;
			y1 = _vertex[0].y;
			a = x0*y1 - x1*y0;
			signedArea += a;
			centroid.x += (x0 + x1) * a;
			centroid.y += (y0 + y1) * a;
			
			// Divide by factor
			signedArea *= 0.5f;
			centroid.x /= (6.0f * signedArea);
			centroid.y /= (6.0f * signedArea);
			
			return centroid;	
		}

		/// <summary>
		/// A and B are the weights of p1 and p2, scaled by twice the signed area C; negating all
		/// three when C is negative makes the result independent of winding. Points on edges p0-p1
		/// and p0-p2 fail, while edge p1-p2 passes. For p0 (0,0), p1 (1,0), p2 (0,1): A = p.x, B =
		/// p.y and C = 1, so (0.5,0.5) counts as inside.
		/// </summary>
		public static bool PointInTriangle(Vector2 p, Vector2 p0, Vector2 p1, Vector2 p2) {
			float A = p0.y*p2.x - p0.x*p2.y + (p2.y-p0.y)*p.x + (p0.x-p2.x)*p.y;
			float B = p0.x*p1.y - p0.y*p1.x + (p0.y-p1.y)*p.x + (p1.x-p0.x)*p.y;

			   // Differing signs put the point outside whatever the winding, so C is never
			   // computed in that case.
			   if ((A < 0) != (B < 0)) {			   		
			   	return false;
				}
	 		float C = (-p1.y*p2.x + p0.y*(p2.x-p1.x) + p0.x*(p1.y-p2.y) + p1.x*p2.y);
				if(C < 0) {
					A = -A;
					B = -B;
					C = -C;
				}

			// Check if point is in triangle
			return (A > 0f && B > 0f && A + B <= C);

			}

	}
}
