using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps track of all the available boxes prefabs (one of each type) and instantiates boxes for the puzzle
/// </summary>
public class SLighthouseBoxCreator : MonoBehaviour
{
    [SerializeField]
    private RuntimeAnimatorController animator_to_add;
    [SerializeField]
    private GameObject particles_grow;

    //Each type of Lighthouse Box
    Dictionary<TEMPLE_BOX_TYPE, GameObject> dic_prefabs_temple_boxes = new Dictionary<TEMPLE_BOX_TYPE, GameObject>();

	// Use this for initialization
	void Awake ()
    {
        // Registers itself globally so the puzzle can ask for boxes by type.
        Singleton.Instance.TempleBoxCreator = this;
    }

    // Use this for initialization
    void Start ()
    {
        // The prefab pool is the child boxes, including inactive ones; the first child of each
        // type wins and later duplicates are skipped.
        SLighthouseBox[] all = GetComponentsInChildren<SLighthouseBox>(true);
        for (int i = 0; i < all.Length; i++)
        {
            if (!dic_prefabs_temple_boxes.ContainsKey(all[i].LighthouseType))
            {
                dic_prefabs_temple_boxes.Add(all[i].LighthouseType, all[i].gameObject);
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    //instantiates a box
    public GameObject GetInstantiatedTempleBox(TEMPLE_BOX_TYPE _type_box)
    {
        // Returns null when no prefab of that type exists; callers must check before using the
        // result.
        GameObject prefab_box = null;
        GameObject new_box = null;
        dic_prefabs_temple_boxes.TryGetValue(_type_box, out prefab_box);
        if(prefab_box != null)
        {
            new_box = Instantiate(prefab_box);
        }

        if (new_box != null)
        {
            // The prefab child may be inactive, so the copy is activated here, then given an
            // Animator driven by the configured controller.
            new_box.SetActive(true);
            Animator newAnim = new_box.gameObject.AddComponent<Animator>();
            newAnim.runtimeAnimatorController = animator_to_add;
            return new_box;
        }
        return null;
    }
}
