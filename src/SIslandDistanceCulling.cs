/*
 * A distance-culling variant for islands. It shows the objects under the island generator's
 * custom-object parent, or under the combined-mesh parent when one is set, while the inherited
 * range is the near one, and hides them otherwise.
 */
using UnityEngine;

public class SIslandDistanceCulling : SBaseDistanceCulling {

    IslandGenerator linked_island;

    void Awake() {
        linked_island = GetComponent<IslandGenerator>();

        // Appends a 150-unit entry to the inherited list of range distances during Awake, before
        // this object's Start runs.
        list_range_distances.Add(150f);
    }

    public override void UpdateObjectsAtRange() {
        if (visible_rutine != null) {
            StopCoroutine(visible_rutine);
        }

        real_time = Time.realtimeSinceStartup;

        //0 == NEAR
        if (range_distance == 0) {
            if (parent_combine_mesh == null) {
                visible_rutine = SetVisibleObjectsRutine(true, linked_island.parent_custom_objects.transform);
            } else {
                visible_rutine = SetVisibleObjectsRutine(true, parent_combine_mesh);
            }
        } else {
            if (parent_combine_mesh == null) {
                visible_rutine = SetVisibleObjectsRutine(false, linked_island.parent_custom_objects.transform);
            } else {
                visible_rutine = SetVisibleObjectsRutine(false, parent_combine_mesh);
            }
        }

        StartCoroutine(visible_rutine);
    }

    void VisibilityRutineFinished() {

    }

}
