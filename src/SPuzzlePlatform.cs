/*
 * Carries the player and carriable objects along with a platform by parenting them to it when they
 * enter its trigger.
 */
using UnityEngine;

public class SPuzzlePlatform : MonoBehaviour {

	private Transform cached_transform;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public virtual void OnTriggerEnter(Collider _object)
	{
		if(_object.transform.tag=="Player")
		{
			// Gravity is turned off while the player is parented, and exit undoes both; carriable
			// objects are only reparented on enter.
			Singleton.Instance.CharacterManager.gameObject.transform.parent=transform;
			Singleton.Instance.CharacterController.GetComponent<Rigidbody>().useGravity=false;
		}

		if(_object.GetComponentInChildren<IOCarriableObject>()!=null)
		{
			cached_transform=_object.GetComponentInChildren<IOCarriableObject>().root_transform;
			cached_transform.parent=transform;
		}


	}
	public virtual void OnTriggerExit(Collider _object)
	{
		if(_object.transform.tag=="Player")
		{
			Singleton.Instance.CharacterManager.gameObject.transform.parent=null;
			Singleton.Instance.CharacterController.GetComponent<Rigidbody>().useGravity=true;
		}
	}
}
