/*
 * A distance-culling variant that shows or hides objects under a serialized transform, or under
 * the combined-mesh parent when one is set. It shows them when the inherited range is the near one
 * and hides them otherwise.
 */
using UnityEngine;

public class SCustomDistanceCulling : SBaseDistanceCulling {

    [SerializeField]
    bool need_custom_transform;

    [SerializeField]
    Transform custom_transform;

    public override void UpdateObjectsAtRange() {
        //First we check if we have enough references
        if (custom_transform == null && need_custom_transform) {
            // This returns before any running visibility routine is stopped, so a previous pass
            // keeps going.
            Debug.LogError("[Solo] Custom transform not linked");
            return;
        }

        // Only one visibility routine runs at a time, and the new one replaces the old.
        if (visible_rutine != null) {
            StopCoroutine(visible_rutine);
        }

        real_time = Time.realtimeSinceStartup;

        //0 == NEAR
        if (range_distance == 0) {
            if (parent_combine_mesh == null) {
                visible_rutine = SetVisibleObjectsRutine(true, custom_transform);
            } else {
                visible_rutine = SetVisibleObjectsRutine(true, parent_combine_mesh);
            }
        } else {
            if (parent_combine_mesh == null) {
                visible_rutine = SetVisibleObjectsRutine(false, custom_transform);
            } else {
                visible_rutine = SetVisibleObjectsRutine(false, parent_combine_mesh);
            }
        }

        StartCoroutine(visible_rutine);
    }
}
