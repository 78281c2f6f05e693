/*
 * Sets per-layer culling distances on the attached camera from one of three serialized presets,
 * chosen by quality level. Start selects the high preset and applies it. Update reapplies the
 * current preset every frame, so a later call to SetDistanceCullingAsQuality takes effect on the
 * next frame.
 */
using UnityEngine;

public class SCameraCullingDistance : MonoBehaviour {

    SDistanceCullingOption actual_distance_culling;

    [SerializeField]
    SDistanceCullingOption low_quality_distance_culling;

    [SerializeField]
    SDistanceCullingOption medium_quality_distance_culling;

    [SerializeField]
    SDistanceCullingOption high_quality_distance_culling;

    Camera my_camera;

    /// <summary>
    /// Holds one slot per Unity layer (32). Slots that are never written stay 0, and Unity treats 0
    /// as using the camera's far clip plane.
    /// </summary>
    float[] distances = new float[32];

    void Start() {
        my_camera = GetComponent<Camera>();

        // This must run before SetLayers so that the first application reads the chosen preset.
        SetDistanceCullingAsQuality(DISTANCE_CULLING_QUALITY.HIGH);

        SetLayers();
    }

    public void SetDistanceCullingAsQuality(DISTANCE_CULLING_QUALITY _distance_quality) {
        // A value that matches no case keeps the previous preset.
        switch (_distance_quality) {
            case DISTANCE_CULLING_QUALITY.LOW:
                actual_distance_culling = low_quality_distance_culling;
                break;
            case DISTANCE_CULLING_QUALITY.MEDIUM:
                actual_distance_culling = medium_quality_distance_culling;
                break;
            case DISTANCE_CULLING_QUALITY.HIGH:
                actual_distance_culling = high_quality_distance_culling;
                break;
        }
    }
	
	// Update is called once per frame
    void Update() {
        SetLayers();
    }

    void SetLayers() {
        distances[0] = actual_distance_culling.distance_default;
        distances[8] = actual_distance_culling.distance_islands;
        distances[14] = actual_distance_culling.distance_particles;
        distances[11] = actual_distance_culling.distance_small_objects;
        distances[12] = actual_distance_culling.distance_medium_objects;
        distances[13] = actual_distance_culling.distance_large_objects;
        distances[25] = actual_distance_culling.distance_large_objects;
        my_camera.layerCullDistances = distances;
    }
}
