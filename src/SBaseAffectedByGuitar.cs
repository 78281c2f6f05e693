using UnityEngine;

/// <summary>
/// Empty defaults so subclasses override only the guitar callbacks they need.
/// </summary>
public class SBaseAffectedByGuitar : MonoBehaviour , SIAffectedByGuitar 
{

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public virtual void StartBeingAffected ()
	{
		
	}

	public virtual void StopBeingAffected ()
	{
		
	}

	public virtual void InsideOfGuitarRange ()
	{
		
	}

	public virtual void OutsideOfGuitarRange ()
	{
		
	}
}
