/*
 * Each frame, places the Intersection child at the point that TGScriptUtils returns for the ground
 * positions of V1, V2, L1 and L2.
 */
using UnityEngine;

public class STestLineIntersection : MonoBehaviour {

	public Transform l1;
	public Transform l2;

	public Transform v1;
	public Transform v2;

	public Transform I;

	[SerializeField]
	bool activated;

	void Start () {
		// These lookups overwrite any Transforms assigned in the Inspector.
		l1 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "L1");
		l2 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "L2");

		v1 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "V1");
		v2 = TGScriptUtils.GetFirstTransformInChildsByName(transform, "V2");
		I = TGScriptUtils.GetFirstTransformInChildsByName(transform, "Intersection");
	}

	void Update () {
		// Positions are flattened onto XZ: each Vector2 holds (x, z), and the result's y becomes
		// world z at a fixed height of 5.
		Vector2 intersect = TGScriptUtils.GetIntersectionBetweenLines(new Vector2(v1.position.x, v1.position.z), new Vector2(v2.position.x, v2.position.z), new Vector2(l1.position.x, l1.position.z), new Vector2(l2.position.x, l2.position.z));
		I.position = new Vector3(intersect.x, 5, intersect.y);
	}


}
