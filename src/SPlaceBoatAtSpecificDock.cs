/*
 * When start_placed is set, Start makes dock_to_place force the boat onto its docking point.
 */
using UnityEngine;

public class SPlaceBoatAtSpecificDock : MonoBehaviour
{
    [SerializeField]
    IODockObject dock_to_place;
    [SerializeField]
    bool start_placed=false;


    void Start()
    {
        if(start_placed)
        {
            dock_to_place.ForcePlaceBoatAtDockingPoint();
        }
    }

    void Update()
    {
        
    }
}
