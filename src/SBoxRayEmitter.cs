/*
 * Drives a water box's outgoing ray, keeping it on only while the player is on the island that
 * holds this box. The island-change event sets the active flag. Update then either switches the
 * ray on once, with particles and a start sound, and keeps it aligned to the child's transform, or
 * switches it off.
 */
using UnityEngine;    

public class SBoxRayEmitter : MonoBehaviour, SIRayEmitter
{
    private SRayEmitterObject ray_object;

    [SerializeField]
    private bool active = true;

    public void Start()
    {
        ray_object = GetComponentInChildren<SRayEmitterObject>();
        ray_object.SetRay(new Ray(ray_object.transform.position, ray_object.transform.forward));

        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(CheckIfPlayerInsideIsland);
        // This overrides the serialized value, so the ray stays off until the island-change event
        // reports the player here.
        active = false;
    }

    public void Update()
    {
        if (active == true)
        {
            if (ray_object.IsActive == false)
            {
                ray_object.IsActive = true;
                ray_object.EnableStartEndParticles();
                AkSoundEngine.PostEvent("EWaterBoxStartFlowing", this.gameObject);
            }
            ray_object.Origin = ray_object.transform.position;
            ray_object.Direction = ray_object.transform.forward;
            ray_object.UpdateRayLogic();
        }
        else
        {
            DisableEmitter();
        }
    }

    public void DisableEmitter()
    {
        // The IsActive guard means repeated calls from Update post the stop sound only once.
        if (ray_object.IsActive == true)
        {
            ray_object.IsActive = false;
            ray_object.DisableStartEndParticles();
            AkSoundEngine.PostEvent("EWaterBoxStopFlowing", this.gameObject);
        }
    }



    private void CheckIfPlayerInsideIsland()
    {
        SIslandLogic mainIsland = GetComponentInParent<SIslandLogic>();
        if (mainIsland.transform == Singleton.Instance.CharacterManager.CurrentIsland)
        {
            active = true;
        }
        else
        {
            active = false;
            DisableEmitter();
        }

    }
}
