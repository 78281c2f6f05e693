/*
 * Restores the carriable objects of an island. At start it clones the root of every carriable
 * under the island's custom-object parent, keeps the clones inactive and stops their save elements
 * from modifying saves. Reset runs PreReset and Reset on every active IResetObject child, swaps
 * the carriables, then runs PostReset and forces a world-interaction refresh. The swap destroys
 * each current carriable root that is not a stored clone, activates the clones, lets them save
 * again and takes fresh clones for the next reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class SResetIsland : MonoBehaviour
{
    /// <summary>
    /// Filled with IOCarriableObject arrays, which array covariance lets this IOBasicObject[] field
    /// hold.
    /// </summary>
    [SerializeField] IOBasicObject[] array_basic_objects;
    /// <summary>
    /// Inactive clones, one per carriable at the matching index; serialized, but cleared before
    /// each fill.
    /// </summary>
    [SerializeField] private List<GameObject> list_go_to_create = new List<GameObject>();

    private void Start()
    {
        CreateCopies();
    }

    private void CreateCopies()
    {
        list_go_to_create.Clear();
        array_basic_objects = GetComponent<IslandGenerator>().parent_custom_objects.GetComponentsInChildren<IOCarriableObject>(true);

        for (int i = 0; i < array_basic_objects.Length; i++)
        {
            GameObject go = null;
            if (array_basic_objects[i].root_transform != null)
            {
                go = Instantiate(array_basic_objects[i].root_transform.gameObject);
                go.name = array_basic_objects[i].root_transform.name;
                // The clone goes under the same parent with the same local pose, so it sits
                // exactly where the original started.
                go.transform.SetParent(array_basic_objects[i].root_transform.parent);
                go.transform.localPosition = array_basic_objects[i].root_transform.transform.localPosition;
                go.transform.localRotation = array_basic_objects[i].root_transform.transform.localRotation;
                // Clones cannot modify saves until ResetLogicCarriables activates them.
                SetCanSaveInObject(go, false);
            }
            else
            {
                // Without a root the carriable object itself is cloned.
                Debug.LogError("Root transform on reset is NULL");
                go = Instantiate(array_basic_objects[i].gameObject);
                go.name = array_basic_objects[i].name;
                go.transform.SetParent(array_basic_objects[i].transform.parent);
                go.transform.localPosition = array_basic_objects[i].transform.localPosition;
                go.transform.localRotation = array_basic_objects[i].transform.localRotation;
                SetCanSaveInObject(go, false);
            }
            list_go_to_create.Add(go);
            // The index matches because exactly one clone is added per iteration.
            list_go_to_create[i].SetActive(false);
        }
    }

    private void SetCanSaveInObject(GameObject _obj, bool _value)
    {
        SISaveElement[] saves = _obj.GetComponentsInChildren<SISaveElement>(true);

        foreach(SISaveElement save in saves)
        {
            save.CanBeModified = _value;
        }
    }

    private void Update()
    {

    }

    public void Reset()
    {
        // Every IResetObject runs Reset before the carriables are swapped, and PostReset then runs
        // on the objects present after the swap.
        PreResetInterfaces();
        ResetInterfaceObjects();
        ResetLogicCarriables();
        PostResetInterfaceObjects();

        // The refresh runs only after all objects have been swapped.
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    private void PreResetInterfaces()
    {
        // Without the true argument only active objects are collected, so the inactive clones are
        // not reset.
        IResetObject[] reset_elements = GetComponentsInChildren<IResetObject>();

        foreach (IResetObject reset_element in reset_elements)
        {
            reset_element.PreReset();
        }
    }

    private void ResetInterfaceObjects()
    {
        IResetObject[] reset_elements = GetComponentsInChildren<IResetObject>();

        foreach (IResetObject reset_element in reset_elements)
        {
            reset_element.Reset();
        }
    }

    private void PostResetInterfaceObjects()
    {
        IResetObject[] reset_elements = GetComponentsInChildren<IResetObject>();

        foreach (IResetObject reset_element in reset_elements)
        {
            reset_element.PostReset();
        }
    }

    private void ResetLogicCarriables()
    {
        array_basic_objects = GetComponent<IslandGenerator>().parent_custom_objects.GetComponentsInChildren<IOCarriableObject>(true);

        for (int i = 0; i < array_basic_objects.Length; i++)
        {
            // The copies themselves are children too and are found by the inactive-inclusive
            // search, so they are skipped. Without a root_transform the object itself is used.
            GameObject go_root = array_basic_objects[i].root_transform != null ? array_basic_objects[i].root_transform.gameObject : array_basic_objects[i].gameObject;
            if(!list_go_to_create.Contains(go_root))
                DestroyImmediate(go_root);
        }

        for(int i = 0; i < list_go_to_create.Count; i++)
        {
            // The activated clones take the originals' place and may modify saves again.
            list_go_to_create[i].SetActive(true);

            SetCanSaveInObject(list_go_to_create[i], true);
        }

        // Fresh inactive clones are taken from the now-active ones, so the island can be reset
        // again.
        CreateCopies();
    }
}
