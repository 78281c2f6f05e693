/*
 * Base for ghost box logic. Awake takes the first child, which must exist, as the additional
 * ghost, and subclasses toggle it through SetActiveAdditionalGhost; the base hooks do nothing.
 */
using UnityEngine;

public class SGhostSpecialLogicBase : MonoBehaviour 
{
    protected GameObject additional_ghost;

    void Awake()
    {
        additional_ghost = transform.GetChild(0).gameObject;
    }

    public virtual void DoGhostSpecialBehaviour()
    {
        
    }

    public virtual void StopGhostSpecialBehaviour()
    {
        
    }

    public virtual void SetActiveAdditionalGhost(bool _b)
    {
        if(additional_ghost != null)
        {
            additional_ghost.SetActive(_b);
        }
    }

    public virtual void OnWaterRayArea()
    {

    }


}
