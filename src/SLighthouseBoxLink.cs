/*
 * Passes energy along chained lighthouse boxes through link points. In Start, each link records
 * the other links under the same parent as its siblings. Receiving energy powers the owning box,
 * and then each sibling looks for a touching link within 0.1 units. If that link's forward axis is
 * nearly parallel or opposite, it receives energy in turn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logic to work the boxes in the lighthouse puzzle
/// </summary>
public class SLighthouseBoxLink : MonoBehaviour
{
    List<SLighthouseBoxLink> list_link_connected = new List<SLighthouseBoxLink>();
    SLighthouseBox temple_box_linked;
    /// <summary>
    /// Re-entry guard: while a link is inside ReceiveEnergy, further calls return at once, which
    /// stops two facing links from bouncing energy forever.
    /// </summary>
    bool is_receiving_energy = false;

    public List<SLighthouseBoxLink> ListLinksLinked
    { get { return list_link_connected; } }

    // Use this for initialization
    void Start ()
    {
        SLighthouseBoxLink[] list = transform.parent.GetComponentsInChildren<SLighthouseBoxLink>();
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != this)
            {
                list_link_connected.Add(list[i]);
            }
        }
        temple_box_linked = GetComponentInParent<SLighthouseBox>();
    }

    public SLighthouseBoxLink GetLinkedConnected()
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, 0.1f);
        for (int i = 0; i < hits.Length; i++)
        {
            SLighthouseBoxLink other = hits[i].GetComponent<SLighthouseBoxLink>();
            if (other != null && other != this)
            {
                return other;
            }
        }

        return null;
    }

    public void ReceiveEnergy()
    {
        if (is_receiving_energy)
        {
            return;
        }
        is_receiving_energy = true;
        try
        {
            temple_box_linked.EnergyReceived();
            CheckNextBoxOnConnected();
        }
        finally
        {
            // Cleared in finally, so the link can take energy again later even if a call throws.
            is_receiving_energy = false;
        }
    }

    public void FollowNextBox()
    {
        SLighthouseBoxLink other = GetLinkedConnected();
        if (other != null)
        {
            float alignment = Vector3.Dot(other.transform.forward, transform.forward);
            // An absolute dot above 0.9 accepts angles within about 25.8 degrees of parallel or
            // opposite; at 90 degrees the dot is 0 and the energy stops.
            if (Mathf.Abs(alignment) > 0.9f)
            {
                other.ReceiveEnergy();
            }
        }
    }

    /// <summary>
    /// Recursion ends when no neighbour is found or aligned, or when it reaches a link that is
    /// already passing energy on.
    /// </summary>
    public void CheckNextBoxOnConnected()
    {
        for (int i = 0; i < list_link_connected.Count; i++)
        {
            list_link_connected[i].FollowNextBox();
        }
    }

}
