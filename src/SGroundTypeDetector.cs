/*
 * Tracks what kind of ground lies under this object by casting a ray downward every frame. When
 * the ray hits an object on one of the selected layers, that object's SDetectableGround becomes
 * the current ground. If the object has none, a generated grass ground is used instead. When the
 * ground type changes, the old ground gets OnExitGround and the new one gets OnEnterGround.
 */
using UnityEngine;

public class SGroundTypeDetector : MonoBehaviour
{
    public enum GROUND_TYPES
    {
        NONE,
        WOOD,
        STONE,
        GRASS,
        PUDDLE
    }

    // Variables
    private SDetectableGround actual_ground;
    private SCharacterController CharacterController;
    private RaycastHit rch = new RaycastHit();
    private GameObject grass_ground_default;

    [Space]
    public LayerMask layers_detected;


    // MonoBehaviour funcitons
    void Start()
    {
        CharacterController = Singleton.Instance.CharacterController;

        // Fallback ground made at start, so actual_ground is set once Start has run. Objects on
        // the selected layers with no SDetectableGround count as grass.
        grass_ground_default = new GameObject();
        grass_ground_default.name = "grass_ground_sound_default";
        grass_ground_default.AddComponent<SDetectableGround>().ground_type = GROUND_TYPES.GRASS;

        actual_ground = grass_ground_default.GetComponent<SDetectableGround>();
    }
    void Update()
    {
        GroundRaycast();
    }


    // My functions
    public GROUND_TYPES GetActualGroundType()
    {
        return actual_ground.ground_type;
    }

    public void GroundRaycast()
    {
        // The ray starts 0.1 above this object so it still hits the surface the object stands on.
        // The layer test passes only when the hit layer's bit is already in the mask: with mask
        // 0b0101, layer 2 gives 0b0101 and matches, while layer 1 gives 0b0111 and does not. If
        // nothing is hit or the layer does not match, the current ground stays.
        if (Physics.Raycast(transform.position + new Vector3(0.0f, 0.1f, 0.0f), -transform.up, out rch))
            if (layers_detected == (layers_detected | (1 << rch.transform.gameObject.layer)))
            {
                SDetectableGround new_ground = rch.transform.GetComponent<SDetectableGround>();

                if (new_ground != null)
                {
                    ChangeGround(new_ground);
                }
                else
                {
                    ChangeGround(grass_ground_default.GetComponent<SDetectableGround>());
                }
            }
    }


    // Auxiliar functions
    void ChangeGround(SDetectableGround _new_ground)
    {
        // Grounds are compared by type, so moving between two objects of the same type calls
        // neither exit nor enter.
        if (_new_ground.ground_type != actual_ground.ground_type)
        {
            actual_ground.OnExitGround();

            actual_ground = _new_ground;

            actual_ground.OnEnterGround();
        }
    }

}
