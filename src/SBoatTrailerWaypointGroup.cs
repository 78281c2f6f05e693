using UnityEngine;

public class SBoatTrailerWaypointGroup : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Draws the route in child order, joining each waypoint to the next; the last child has no
    /// outgoing line.
    /// </summary>
    void OnDrawGizmos()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Gizmos.color = Color.blue;
            if (i + 1 < transform.childCount)
            {
                Gizmos.DrawLine(transform.GetChild(i).position, transform.GetChild(i + 1).position);
            }
        }
    }
}
