/*
 * Stores a polygon as a vertex list plus a closed ring of SEdge segments. SetVertex keeps the
 * given order and links each vertex to the next, and the last back to the first. SetVertexAndOrder
 * first reorders the vertices with an angle walk. The walk starts at the vertex nearest the
 * bounding box's lower-left corner and keeps turning to the unvisited vertex with the largest
 * counterclockwise angle from the previous edge. OrderVertexClockWise and SelectNexVertex share
 * list_edges, list_index_visited and list_ordered during that walk, and both setters then draw the
 * edges as red debug rays.
 */
using UnityEngine;
using System.Collections.Generic;
using ClipperLib;

namespace Polygons
{
	[System.Serializable]
	public class SPolygon 
	{
		/// <summary>
		/// Only the vertices are serialized; the private lists are not, so a deserialized polygon
		/// has no edges until a setter runs.
		/// </summary>
		[SerializeField] 
		private List<Vector2> list_vertex = new List<Vector2>();
		private List<SEdge> list_edges = new List<SEdge>();
		private List<int> list_index_visited = new List<int>();
		private List<int> list_ordered = new List<int>();
		private List<IntPoint> path_points;
		private Vector2 centroid;
		private Transform transform_polygon;
		private Vector2 vec_minimums;

		/// <summary>
		/// Returns the internal list itself, so edits made through it do not rebuild list_edges.
		/// </summary>
		public List<Vector2> ListVertex {
			get {
				return list_vertex;
			}
		}

		public List<SEdge> ListEdges {
			get {
				return list_edges;
			}
		}

		public List<IntPoint> PathPoints {
			get {
				return path_points;		
			}
		}

		public Vector2 Centroid {
			get {
				return centroid;
			}
			set {
				centroid = value;
			}
		}

		public Transform PolygonTrans {
			get {
				return transform_polygon;
			}
			set {
				transform_polygon = value;
			}
		}
		public void SetVertexAndOrder(List<Vector2> _list_points) {
			list_vertex.Clear ();
			list_vertex.AddRange (_list_points);
			OrderVertexClockWise ();
			PaintDebugVertex ();
			PaintDebugEdges (); 
		}

		public void SetVertex(List<Vector2> _list_points) {
			list_vertex.Clear ();
			list_vertex.AddRange (_list_points);
			BuildEdgeFromPoints ();
			PaintDebugVertex ();
			PaintDebugEdges (); 
		}

		/// <summary>
		/// Needs at least one vertex because the closing edge reads index Count - 1; a single
		/// vertex yields one zero-length edge from itself to itself.
		/// </summary>
		private void BuildEdgeFromPoints (){
			list_edges.Clear ();
			for (int i = 0; i < list_vertex.Count - 1; i++) {
				list_edges.Add (new SEdge (list_vertex [i], list_vertex [i + 1]));
			}
			list_edges.Add (new SEdge (list_vertex[list_vertex.Count - 1], list_vertex [0]));
		}

		private void CalculateCentroid (){
			List<Vector2> list_temp = new List<Vector2> ();
			for (int i = 0; i < list_vertex.Count; i++) {
				list_temp.Add (new Vector2 (list_vertex [i].x, list_vertex [i].y));
			}
			centroid = STGTrigonometry.GetPolygonCentroid (list_temp, list_vertex.Count);
		}

		/// <summary>
		/// Requires at least two vertices: with fewer, the loop adds no edge and the closing step
		/// indexes list_edges at -1.
		/// </summary>
		public void OrderVertexClockWise () {	
			list_edges.Clear ();
			list_index_visited.Clear ();
			list_ordered.Clear ();
			FindMinimums ();	
			// Must run before the walk, because vertex 0 is the fixed start and list_ordered
			// stores indices into the swapped list.
			SetLeftCorner ();
			list_index_visited.Add(0);
			list_ordered.Add (0);
			// Count - 1 steps each add one vertex and one edge, so every vertex is visited once.
			for (int i = 0; i < list_vertex.Count-1; i++) {
				SelectNexVertex (i);
			}
			list_edges.Add (new SEdge (list_edges [list_edges.Count - 1].vert_to, list_vertex [0]));
			List<Vector2> list_temp = new List<Vector2>();
			// Rewrites list_vertex in visiting order; list_edges already holds this ring, so no
			// rebuild follows.
			for(int i = 0; i < list_vertex.Count; i++){
				list_temp.Add(list_vertex[list_ordered[i]]);	
			}
			list_vertex.Clear ();
			list_vertex.AddRange (list_temp);
		}

		private void SelectNexVertex(int _index_to_set) {
			// Lies below every value GetAngleCounterClock returns (0 to 360), so the first
			// candidate always replaces it; on ties the lower index wins because the test is
			// strict.
			float biggest_angle = -5000.0f;
			int biggest_index = -1;
			Vector2 vec_current;
			if (_index_to_set == 0) {
				// The first step has no previous edge, so it measures from the fixed direction
				// (-1,-1); the added and subtracted list_vertex[0] cancel.
				vec_current = list_vertex [0] + new Vector2(-1,-1).normalized -list_vertex [0];
			} else {
				Vector2 vec_temp = list_edges [list_edges.Count - 1].VectorEdge;
				vec_current = vec_temp.normalized;
			}
			for (int i = 0; i < list_vertex.Count; i++) {
				if (!list_index_visited.Contains (i)) {
					Vector2 vec_to_check;
					if (_index_to_set == 0) {
						vec_to_check = list_vertex [i] - list_vertex [0];
					} else {
						// Later steps measure from the end of the last edge against that edge's
						// direction, so the angle is the turn the walk would make.
						vec_to_check = list_vertex [i] - list_edges [list_edges.Count - 1].vert_to;
					}
					
					if (_index_to_set == 0) {
						Debug.DrawRay (new Vector3 (list_vertex [i].x, list_vertex [i].y), new Vector3 (vec_to_check.x, vec_to_check.y), Color.yellow, 1.0f);
						Debug.DrawRay (new Vector3 (list_vertex [i].x, list_vertex [i].y), new Vector3 (vec_current.x, vec_current.y), Color.green, 1.0f);
					}
					float angle_vector = GetAngleCounterClock (vec_current, vec_to_check);
					
					if (angle_vector > biggest_angle) {
						biggest_angle = angle_vector;
						biggest_index = i;
					}
				}
			}

			list_ordered.Add (biggest_index); 
			list_index_visited.Add (biggest_index);
			if (_index_to_set == 0) {
				list_edges.Add (new SEdge (list_vertex [0], list_vertex [biggest_index])); 
			} else {
				list_edges.Add (new SEdge (list_edges [list_edges.Count - 1].vert_to, list_vertex [biggest_index])); 
			}

		}

		/// <summary>
		/// Takes the x and y minimums separately, so the corner need not be a vertex; searching
		/// from 5000 means only coordinates below that can become a minimum.
		/// </summary>
		private void FindMinimums() {
			float min = 5000;
			float min_2 = 5000;
			for (int i = 0; i < list_vertex.Count; i++) {
				if (list_vertex [i].x < min) {
					min = list_vertex [i].x;
				}
				if (list_vertex [i].y < min_2) {
					min_2 = list_vertex [i].y;
				}
			}
			vec_minimums = new Vector2 (min, min_2);
		}

		/// <summary>
		/// Example: for (0,2), (1,0) and (3,3) the corner is (0,0), and the distances are 2, 1 and
		/// about 4.24, so (1,0) swaps into index 0.
		/// </summary>
		private void SetLeftCorner(){
			if (list_vertex.Count == 0)
				return;
			float cost = 5000;
			int index = -1;
			for (int i = 0; i < list_vertex.Count; i++) {
				float value_distance = Vector2.Distance (vec_minimums, list_vertex [i]);
				if (value_distance < cost) {
					index = i;
					cost = value_distance;
				}
				
			}

			if (index != -1) {
				Vector2 temp_vector = list_vertex [0];
				list_vertex [0] = list_vertex [index];
				list_vertex [index] = temp_vector;
			}
		}

		/// <summary>
		/// Places _vec_check relative to _vec_current on a 0..360 scale without trigonometry; the
		/// Vector2 arguments convert to Vector3 with z = 0. The sign of cross.z picks the left
		/// (0..180) or right (180..360) half, and the dot product places the vector within a
		/// quadrant, linear in the dot rather than in degrees. For current (1,0), the check (0,1)
		/// gives 90, (-1,0) gives 180, (0,-1) gives 270, and values just right of (1,0) approach
		/// 360.
		/// </summary>
		private float GetAngleCounterClock(Vector2 _vec_current, Vector2 _vec_check){
			float dot = Vector2.Dot (_vec_current.normalized, _vec_check.normalized);
			Vector3 cross = Vector3.Cross (_vec_current.normalized, _vec_check.normalized);
			if (transform_polygon != null) {
				Debug.DrawRay(transform_polygon.position,cross,Color.black, 1.0f);
			}
			if (cross.z < 0) {
				if (dot > 0) {
					return 270 + Mathf.Abs(dot)*90;			
				}
				return 180 +  (1 - Mathf.Abs(dot)) * 90;
			} else {	
				if (dot > 0) {
					return (1 - Mathf.Abs(dot)) * 90;					
				}
				return 90 + Mathf.Abs (dot) * 90;
			}	
		}


		/// <summary>
		/// Draws in world space at z = 0, with each ray lasting one second.
		/// </summary>
		private void PaintDebugEdges() {
			for (int i = 0; i < list_edges.Count; i++) {
				Vector3 vec_from = new Vector3(list_edges[i].vert_from.x,list_edges[i].vert_from.y, 0.0f) ;
				Vector3 vec_to = new Vector3(list_edges[i].vert_to.x,list_edges[i].vert_to.y, 0.0f) ;
				Vector3 vec_edge = vec_to - vec_from;
				Debug.DrawRay (vec_from,vec_edge, Color.red,1.0f);
			}
		}

		public void PaintDebugVertex() {
			for (int i = 0; i < list_vertex.Count; i++) {
			}

		}
	}		

	/// <summary>
	/// A directed segment; SelectNexVertex uses its VectorEdge as the reference direction for the
	/// next turn.
	/// </summary>
	[System.Serializable]
	public class SEdge
	{
		public Vector2 vert_from;
		public Vector2 vert_to;
		public SEdge(Vector2 _vert_from, Vector2 _vert_to){
			vert_from = _vert_from;	
			vert_to = _vert_to;
		}

		public Vector2 VectorEdge
		{
			get {
				return vert_to - vert_from;
			}
		}
	}
}
