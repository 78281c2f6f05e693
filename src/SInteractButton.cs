using UnityEngine;

/// <summary>
/// Marks an object with the interaction type it triggers.
/// </summary>
public class SInteractButton : MonoBehaviour 
{
    public TYPE_UI_INTERACT my_type_interact;
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
