/*
 * Pooled marker object: setting IsFree to true hides it and parks it under the pool's ghost-valid
 * parent, and Restart shows it again and marks it taken.
 */
using UnityEngine;

public class SGhostValidPooleable : MonoBehaviour, IPooleableObject 
{
    bool is_free = false;
    public bool IsFree { get { return is_free; } 
        set
        {
            is_free = value;
            if(value)
            {
                gameObject.SetActive(false);
                transform.SetParent(Singleton.Instance.PullManager.ParentPoolGhostValid.transform);
            }
        }
    }

    public void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale)
    {
        gameObject.SetActive(true);
        // Assigns the field rather than the property, so the setter's hide-and-reparent step does
        // not run here.
        is_free = false;
    }


	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
