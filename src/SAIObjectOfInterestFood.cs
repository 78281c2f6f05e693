/*
 * Food that, once used, becomes non-interactable and is removed half a second later. DestroyFood
 * disables the collider so triggers stop seeing it, removes the object through IOCarriableObject
 * when present or destroys the GameObject, then asks world interaction to refresh.
 */
using UnityEngine;

public class SAIObjectOfInterestFood : SAIObjectOfInterestBase {
    public override OBJECTTYPE MyType { get { return OBJECTTYPE.FOOD; } }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public override void ObjectLogic()
    {
        base.ObjectLogic();
        // Invoke calls the method by name, so renaming DestroyFood stops the removal without a
        // compile error.
        Invoke("DestroyFood", 0.5f);
    }

    public void DestroyFood()
    {
        GetComponent<Collider>().enabled = false;
        if (GetComponent<IOCarriableObject>() != null)
        {
            GetComponent<IOCarriableObject>().DestroyObject();
        }
        else
        {
            Destroy(gameObject);
        }

        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }
}
