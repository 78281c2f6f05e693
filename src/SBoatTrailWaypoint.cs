/*
 * Marks one point of a boat trail, holding the seconds the boat takes to reach it, and draws a
 * blue sphere there in the editor.
 */
using UnityEngine;

public class SBoatTrailWaypoint : MonoBehaviour
{
    bool slows_down_at_end;
    [SerializeField]
    float travel_time = 12.0f;

    public float TravelTime
    {
        get { return travel_time; }
    }

    public bool SlowsDownAtEnd
    {
        get { return slows_down_at_end; }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 1);
    }

}
