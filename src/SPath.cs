/*
 * Path made of this object's child transforms, gathered once in Start and read by index through
 * GetPosAtIndex. Agents compare their distance to radius_path to decide when a checkpoint is
 * reached, and the gizmos draw that radius around each checkpoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class SPath : MonoBehaviour
{
    List<Transform> list_path_checkpoints = new List<Transform>();

    [SerializeField]
    public float radius_path;

    public int Count
    {
        get
        {
            return list_path_checkpoints.Count;
        }
    }

    void Start()
    {
        
        list_path_checkpoints.AddRange(GetComponentsInChildren<Transform>());
        // GetComponentsInChildren lists this object's own transform first.
        list_path_checkpoints.RemoveAt(0); // Remove the transform from itself

        for (int i = 0; i < list_path_checkpoints.Count; i++) // Just colors for a nice test
        {
            // With 4 checkpoints, red runs 0, 0.25, 0.5, 0.75. Every child needs a Renderer.
            float color = (float)i / (float)list_path_checkpoints.Count; // Divide because color goes from 0 to 1
            list_path_checkpoints[i].GetComponent<Renderer>().material.color = new Color(color, 0, 0);
        }
    }

    void Update()
    {
        
    }

    public Vector3 GetPosAtIndex(int _index)
    {
        // Out-of-range indices, including any index on an empty path, return the world origin.
        if (_index >= 0 && _index <= list_path_checkpoints.Count - 1)
        {
            return list_path_checkpoints[_index].transform.position;
        } else
        {
            return Vector3.zero;
        }

    }

    void OnDrawGizmos()
    {
        if (list_path_checkpoints != null)
        {
            for (int i = 0; i < list_path_checkpoints.Count; i++)
            {
                Gizmos.DrawWireSphere(list_path_checkpoints[i].transform.position, radius_path);
            }
        }
    }
}
