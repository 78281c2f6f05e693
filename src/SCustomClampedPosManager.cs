using UnityEngine;
using System.Collections.Generic;

public class SCustomClampedPosManager : MonoBehaviour
{



    /// <summary>
    /// Registered providers; duplicates are refused on add.
    /// </summary>
    List<SICustomClampedPositions> list_custom_pos_interfaces = new List<SICustomClampedPositions>();


    void Awake()
    {
        Singleton.Instance.CustomClampedPositions = this;//Singleton
    }


    /// <summary>
    /// Builds a fresh list on every call, concatenating each provider's positions in registration
    /// order; empty when none is registered.
    /// </summary>
    public List<SClampedPosition> ReturnAllCustomClampedPositions()
    {

        List<SClampedPosition> ret = new List<SClampedPosition>();

        for (int i = 0; i < list_custom_pos_interfaces.Count; i++)
        {
            ret.AddRange(list_custom_pos_interfaces[i].ReturnCustomClampedPositions());
        }

        return ret;
    }

    /// <summary>
    /// Adds an interface from a component that contains it to the list.
    /// Exclusively for calling from said component in their Awake() function
    /// </summary>
    public void AddInterfaceToCustom(SICustomClampedPositions _interface_custom)
    {
        if (!list_custom_pos_interfaces.Contains(_interface_custom))
        {
            list_custom_pos_interfaces.Add(_interface_custom);
        }
    }
    /// <summary>
    /// Removes an interface from a component's that contains it to the list.
    /// Exclusively for calling from said component in their Awake() function
    /// </summary>
    public void RemoveInterface(SICustomClampedPositions _interface_custom)
    {
        if (list_custom_pos_interfaces.Contains(_interface_custom))
        {
            list_custom_pos_interfaces.Remove(_interface_custom);
        }
    }

}
