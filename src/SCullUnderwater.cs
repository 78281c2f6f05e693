using UnityEngine;

/// <summary>
/// Hides the island's objects when the top of its bounds drops below world height 0 and shows them
/// again once it rises above.
/// </summary>
public class SCullUnderwater : SBaseDistanceCulling {

    [SerializeField]
    bool is_under_water;

    SIslandBounds island_bounds;

    public override void IslandLoaded() {
        base.IslandLoaded();
        island_bounds = GetComponent<SIslandBounds>();
    }

    protected override void Update() {

        if (island_bounds == null) {
            island_bounds = GetComponent<SIslandBounds>();
        }

        //If we dont have our bounds, this script coudnt work
        if (island_bounds.IslandBounds.center == Vector3.zero) {
            return;
        }

        //This is for the first update... We dont want to start our culling till every single parameter is set
        if (!can_update) {
            return;
        }

        if (parent_combine_mesh != null && !initialized) {
            return;
        }

        //Get the object that is in water
        Transform water_transform_object = this.transform;

        //Get the height of that object. As this transform could be inside other parent, we need to transform the local calculation, TRANSFORMPOINT
        float island_top_y = water_transform_object.TransformPoint(island_bounds.IslandBounds.center).y + island_bounds.IslandBounds.extents.y;

        //Check if the object is already cull or not
        if (is_under_water) {
			
            if (island_top_y > 0f) {
				
                EmergeWater();
            }
        } else {
            if (island_top_y < 0f) {
                GoUnderWater();
            }
        }

        base.Update();
    }

    void GoUnderWater() {
        is_under_water = true;

        SetVisible(false);
    }

    void EmergeWater() {
        is_under_water = false;

        SetVisible(true);
    }

    /// <summary>
    /// Any running visibility coroutine is stopped first so an older hide and a newer show never
    /// interleave.
    /// </summary>
    void SetVisible(bool _value) {
        if (visible_rutine != null) {
            StopCoroutine(visible_rutine);
        }

        visible_rutine = SetVisibleObjectsRutine(_value, this.transform);

        StartCoroutine(visible_rutine);
    }
}
