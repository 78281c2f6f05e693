using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;


/// <summary>
/// Manager for materials used everywhere, as this contains a list of material refrences that can be grabbed
/// and instanced within other classes.
/// </summary>
[ExecuteInEditMode]
public class SMaterialsManager : MonoBehaviour
{

    /// <summary>
    /// ExecuteInEditMode makes Awake load this list in the editor too.
    /// </summary>
    private List<Material> list_original_materials = new List<Material>();


    private void OnEnable()
    {
    }


    void Awake()
    {
        // Set singleton instance

        Singleton.Instance.MaterialsManager = this;

        RefreshDefaultMaterials();

    }

    private void RefreshDefaultMaterials()
    {
        //clears
        list_original_materials.Clear();

        // Loads every material under a Resources folder named "#IslandObjectsMaterials".
        Material[] list_materials = Resources.LoadAll<Material>("#IslandObjectsMaterials");

        list_original_materials.AddRange(list_materials);
    }

    void Update()
    {

    }



    /// <summary>
    /// Returns the shared asset itself; callers must make an instance before changing it. Gives
    /// null when no name matches, and the first match when names repeat.
    /// </summary>
    public Material ReturnDefaultMaterial(string _name_mat)
    {
        for (int i = 0; i < list_original_materials.Count; i++)
        {
            if (list_original_materials[i].name == _name_mat)
            {
                return list_original_materials[i];
            }
        }
        return null;
    }



}
