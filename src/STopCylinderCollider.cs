/*
 * Builds a ring of child box colliders at head height that together approximate a cylinder around
 * the object's vertical axis. Each box passes through the axis and covers two opposite faces of a
 * regular polygon with num_sides sides, so num_sides/2 boxes are created, each turned another
 * 360/num_sides degrees about Y. The boxes are kept in a list so they can be toggled together or
 * destroyed and rebuilt with two sides more or fewer.
 */
using UnityEngine;
using System.Collections.Generic;

public class STopCylinderCollider : MonoBehaviour 
{
	[SerializeField] int num_sides = 10;
	float capsule_height = 1.6f;
	float capsule_radious = 0.265f;
	[SerializeField] PhysicMaterial material;
	[SerializeField] bool inputs_C_V_B_enabled;

	List<BoxCollider> box_collider_list = new List<BoxCollider>();
    float y_offset_from_feet;
    bool colliders_enabled = true;

    
	// CALLBACKS -------------------------------
	void Start ()
    {
        // Puts the box centre half a radius below capsule_height: 1.6 - 0.1325 = 1.4675.
        y_offset_from_feet = capsule_height - capsule_radious / 2.0f;
        CreateCylinder();
    }

	void Update ()
    {
        if (inputs_C_V_B_enabled)
        {
        }
    }
	// ------------------------------------------

	// METHODS-----------------------------------
    void CreateCylinder()
	{
		// Integer division: an odd side count builds one box fewer than half the sides.
		for (int i = 0; i < num_sides / 2; ++i)
		{
            GameObject go = new GameObject();

			go.transform.rotation = transform.rotation;
			go.transform.position = transform.position;
			go.transform.parent = transform;

			BoxCollider bc = go.AddComponent<BoxCollider>();
			bc.material = material;
			bc.center = new Vector3(0, y_offset_from_feet, 0);

			// The box width is one polygon side and its depth is the distance between opposite
			// sides. For 10 sides, the width is 2·0.265·sin18° ≈ 0.164 and the depth ≈ 0.504, with
			// rotations of 0, 36, 72, 108 and 144 degrees.
			float size_x = 2 * capsule_radious * Mathf.Sin(Mathf.PI / num_sides);
			float size_y = capsule_radious;
			float size_z = 2 * capsule_radious * Mathf.Cos(Mathf.PI / num_sides);
			bc.size = new Vector3(size_x, size_y, size_z);
			
			go.transform.rotation *= Quaternion.Euler(0, (360 / num_sides) * i, 0);

            box_collider_list.Add(bc);
		}
	}

	void DestroyCylinder()
	{
        foreach(var item in box_collider_list)
        {
            // Unity's Destroy is deferred to the end of the frame, while the list is cleared at
            // once, so a rebuild right after starts from an empty list.
            Destroy(item.gameObject);
        }
        box_collider_list.Clear();
    }

    void SwitchColliders()
    {
        if (colliders_enabled)
        {
            foreach (var item in box_collider_list)
            {
                item.enabled = false;
            }
            colliders_enabled = false;
        }
        else
        {
            foreach (var item in box_collider_list)
            {
                item.enabled = true;
            }
            colliders_enabled = true;
        }
    }

	void AddTwoSides()
	{
        // Adding two keeps the parity of num_sides, so the box count changes by exactly one.
        ++num_sides;
        ++num_sides;
        DestroyCylinder();
        CreateCylinder();
	}

	void RemoveTwoSides()
	{
        --num_sides;
        --num_sides;
        DestroyCylinder();
        CreateCylinder();
	}

    //----------------------------------------------
}
