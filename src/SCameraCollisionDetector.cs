/*
 * Keeps the camera out of geometry on the layers in layer_mask. A trigger on this object sets
 * collided when it overlaps such a collider. While that flag holds, FixedUpdate casts a ray from
 * the target's look point toward the camera's final position. A hit yields an offset, which is
 * written into a shared reference and registered once with the camera controller through
 * AddVectorOffsetCollision; a miss finishes that offset and clears both flags. Two other routines
 * cast rays at angles around the same line: one pushes the target sideways to evade terrain, and
 * the other sweeps for the nearest free angle.
 */
using System;
using UnityEngine;

public class SCameraCollisionDetector : MonoBehaviour
{

    /// <summary>
    /// Only layer 8 is tested by default; OnTriggerStay and every raycast here use this same mask.
    /// </summary>
    public LayerMask layer_mask = 1 << 8;
	/// <summary>
	/// True while the offset module returned by AddVectorOffsetCollision is held in vom; every path
	/// that clears it also calls vom.FinishOffset.
	/// </summary>
	private bool colliding;

    private Vector3 offset;
    private SCameraController camera_controller;
    private VectorOffsetModule vom;

    /// <summary>
    /// Shared holder for the collision offset; once registered, its value is rewritten in place on
    /// each hit rather than registered again.
    /// </summary>
    private SReferenceTemplate<Vector3> ref_vector_offset;

    [SerializeField]
    private float collision_evading_speed = 5f;

	/// <summary>
	/// Set by OnTriggerStay and cleared only when the follow-up raycast misses, so detection keeps
	/// running after the overlap ends until the line is clear.
	/// </summary>
	private bool collided;

	private Collider collision;
	private bool reached_from_left;

	[Flags]
	public enum CAMCOLRAYS {
		None = 0,
		Left = 1,
		Middle = 2,
		Right = 4
	}

	private RaycastHit rch = new RaycastHit();

	void Awake() {
		// Created in Awake so the holder exists before any detection; it starts from the
		// unassigned offset field, the zero vector.
		ref_vector_offset = new SReferenceTemplate<Vector3>(offset);
	}

    void Start()
    {
        camera_controller = Singleton.Instance.CameraController;
    }



	void FixedUpdate() {
		// Raycasting runs only in physics steps after the trigger has reported an overlap.
		if(collided) {
			DetectCameraOffsetCollision();
		}
	}

	private void DetectCameraOffsetCollision() {
		// The ray length equals the distance from look point to camera, so only geometry between
		// the two counts.
		Vector3 addition = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
		Ray ray = new Ray(camera_controller.ActualTarget.GetTargetLookScreen(), addition);

		SDebugDraw.Vector(camera_controller.ActualTarget.GetTargetLookScreen(), addition, Color.black);

		if(Physics.Raycast(ray, out rch, addition.magnitude, layer_mask)) {

			// Puts the point one sphere radius off the surface along its normal, then stores it
			// relative to FinalPosition; a hit at (0,1,5) with normal (0,0,-1), radius 0.5 and
			// camera at (0,1,7) gives (0,0,-2.5). This needs a SphereCollider on this object.
			ref_vector_offset.MyReference = rch.point + rch.normal * GetComponent<SphereCollider>().radius - camera_controller.FinalPosition;

			SDebugDraw.Vector(camera_controller.FinalPosition, ref_vector_offset.MyReference, Color.yellow);
			SDebugDraw.Point(rch.point, Color.green);

			// The shared reference is registered only on the first hit; later hits just update its
			// value.
			if(!colliding) {
				vom = camera_controller.AddVectorOffsetCollision(ref_vector_offset);
				colliding = true;
			}
		}
		else {
			if(colliding) {
				colliding = false;
				vom.FinishOffset();
			}

			// Clearing collided stops FixedUpdate from casting until the trigger reports another
			// overlap.
			collided = false;
		}
	}

	private void SmoothApproachToTerrainCollisionPos() {
		Vector3 ray = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
		Vector3 cpoint = Vector3.zero;

		// Starts 10 degrees around world up from the target-to-camera line and sweeps back from
		// there.
		ray = Quaternion.AngleAxis(10f, Vector3.up) * ray;
		SDebugDraw.Vector(camera_controller.ActualTarget.GetTargetLookScreen(), ray, Color.black);

		if(!LaunchRayCollission(ray, ref cpoint)) {
			if(colliding) {
				vom.FinishOffset();
				colliding = false;
			}

			return;
		}
		else {
			if(!colliding) {
				vom = camera_controller.AddVectorOffsetCollision(ref_vector_offset);
				colliding = true;
			}

			// Turns the ray back one degree per pass while it still hits. cpoint keeps the point
			// of the last ray that hit, because LaunchRayCollission leaves it untouched on a miss.
			while(true) {
				if(LaunchRayCollission(ray, ref cpoint))
					ray = Quaternion.AngleAxis(-1f, Vector3.up) * ray;

				else {
                    Vector3 vector_angle = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
                    vector_angle = Quaternion.AngleAxis(-90f, Vector3.up) * vector_angle;
					// Steps back to the last angle that hit; the ray is not cast again.
					ray = Quaternion.AngleAxis(1f, Vector3.up) * ray;

                    
    				// vector_angle is the camera line turned -90 degrees; a negative dot product
    				// means the final ray lies on the opposite side of the line from that
    				// perpendicular.
    				if(Vector3.Dot(vector_angle.normalized, ray.normalized) < 0) {
                        float angle_diff = Vector3.Angle(camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen(), ray);
                        Debug.Log(angle_diff);

                        float distance = (cpoint - camera_controller.FinalPosition).magnitude;
                        // The result is clamped between zero and the full distance to the hit
                        // point. It is used only when angle_diff is above 0 and at most 10
                        // degrees; otherwise the full vector to cpoint stays.
                        float offset_dist = TGScriptUtils.LinearFormula(10f, 0f, -5f, distance, angle_diff);
                        offset_dist = Mathf.Clamp(offset_dist, 0f, distance);

                        Vector3 offset;

                            offset = cpoint - camera_controller.FinalPosition;

                            if (angle_diff > 0f && angle_diff <= 10f) {
                                offset.Normalize();
                                offset *= offset_dist;
                            }
                        

                        ref_vector_offset.MyReference = offset;
                    }
                    else {
                        // On the other side, the full vector from the camera to the last hit point
                        // is used.
                        Vector3 offset = cpoint - camera_controller.FinalPosition;
                        ref_vector_offset.MyReference = offset;
                    }
				

					break;
				}
			}
		}
	}

	private void DetectCameraCollisionToAvoidTerrain() {
		Vector3 ray_right = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
		// ray_right is the camera line turned -20 degrees about world up and ray_left +20 degrees;
		// all three rays start at the target's look point.
		ray_right = Quaternion.AngleAxis(-20f, Vector3.up) * ray_right;
		SDebugDraw.Vector(camera_controller.ActualTarget.GetTargetLookScreen(), ray_right, Color.red);

		Vector3 ray = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
		SDebugDraw.Vector(camera_controller.ActualTarget.GetTargetLookScreen(), ray, Color.blue);

		Vector3 ray_left = camera_controller.FinalPosition - camera_controller.ActualTarget.GetTargetLookScreen();
		ray_left = Quaternion.AngleAxis(20f, Vector3.up) * ray_left;
		SDebugDraw.Vector(camera_controller.ActualTarget.GetTargetLookScreen(), ray_left, Color.yellow);

		Vector3 cpoint = Vector3.zero;
		CAMCOLRAYS camcol = CAMCOLRAYS.None;

		if(LaunchRayCollission(ray_right, ref cpoint))
			camcol |= CAMCOLRAYS.Right;
		if(LaunchRayCollission(ray, ref cpoint))
			camcol |= CAMCOLRAYS.Middle;
		if(LaunchRayCollission(ray_left, ref cpoint))
			camcol |= CAMCOLRAYS.Left;


		// Side hits push the target sideways and drop any active offset; Left|Middle at the
		// default speed passes -10. All three hits fall back to the offset raycast. None, Middle
		// alone and Left|Right do nothing.
		switch(camcol) {
			case CAMCOLRAYS.None:
				break;
			case CAMCOLRAYS.Left:
				camera_controller.ActualTarget.HorizontalCollisionEvading(-collision_evading_speed);
				if(colliding) {
					vom.FinishOffset();
					colliding = false;
				}
				break;
			case CAMCOLRAYS.Left|CAMCOLRAYS.Middle:
				camera_controller.ActualTarget.HorizontalCollisionEvading(-collision_evading_speed * 2);
				if(colliding) {
					vom.FinishOffset();
					colliding = false;
				}
				break;
			case CAMCOLRAYS.Right:
				camera_controller.ActualTarget.HorizontalCollisionEvading(collision_evading_speed);
				if(colliding) {
					vom.FinishOffset();
					colliding = false;
				}
				break;
			case CAMCOLRAYS.Middle|CAMCOLRAYS.Right:
				camera_controller.ActualTarget.HorizontalCollisionEvading(collision_evading_speed * 2);
				if(colliding) {
					vom.FinishOffset();
					colliding = false;
				}
				break;
			case CAMCOLRAYS.Left|CAMCOLRAYS.Middle|CAMCOLRAYS.Right:
				DetectCameraOffsetCollision();
				break;
		}


	}
		
	/// <summary>
	/// Casts from the target's look point along _dir for exactly its length. col_point is written
	/// only on a hit, and the local rch hides the field of the same name.
	/// </summary>
	private bool LaunchRayCollission(Vector3 _dir, ref Vector3 col_point) {
		Ray ray = new Ray(camera_controller.ActualTarget.GetTargetLookScreen(), _dir);
		RaycastHit rch = new RaycastHit();

		if(Physics.Raycast(ray, out rch, _dir.magnitude, layer_mask)) {
			col_point = rch.point;
			SDebugDraw.Point(rch.point, Color.green);
			return true;
		}
		return false;
	}

	void OnTriggerStay(Collider _other) {
		// Tests the other object's layer bit against the mask; an object on layer 8 gives 256 &
		// 256, which is non-zero with the default mask.
		if(((1 << _other.gameObject.layer) & layer_mask) != 0) {
			collided = true;
		}
	}
}
