/*
 * Eases a float shader property (by default _Saturation) on every matching material in this
 * hierarchy. It goes toward 1.25 when the linked energy receiver has energy and toward 0 when it
 * has none. Start adds one SShaderValueModifier component per material to this GameObject, each
 * fading over time_to_saturate seconds, and energy events then retarget all the modifiers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFloatValueFeedback : MonoBehaviour
{
    [SerializeField]
    private SEnergyReceiverComponent energy_component;

    [SerializeField]
    private string variable_in_shader = "_Saturation";
    private List<Material> list_materials_to_change = new List<Material>();

    [SerializeField]
    private float time_to_saturate = 1f;

    private List<SShaderValueModifier> list_modifiers = new List<SShaderValueModifier>();

    void Start()
    {
        SearchAllValidMaterials();

        for (int i = 0; i < list_materials_to_change.Count; i++)
        {
            /*create shadervaluemodifier*/
            SShaderValueModifier new_shader_mod = gameObject.AddComponent<SShaderValueModifier>();
            new_shader_mod.InitializeShaderValue(list_materials_to_change[i],variable_in_shader,time_to_saturate);
            list_modifiers.Add(new_shader_mod);
        }

        if (energy_component != null)
        {
            energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
            energy_component.OnEnergyLostEvent.AddListener(EnergyLost);

            // Applying the current state immediately eases the property from its present value to
            // match the energy state from the start.
            if (energy_component.HasEnergy)
            {
                EnergyReceived();
            }
            else
            {
                EnergyLost();
            }
        }
        else
        {
            Debug.LogError("Energy Component not added");
        }
    }

    void EnergyReceived()
    {
        for (int i = 0; i < list_modifiers.Count; i++)
        {
            list_modifiers[i].ChangeToValue(1.25f);
        }
    }

    void EnergyLost()
    {
        for (int i = 0; i < list_modifiers.Count; i++)
        {
            list_modifiers[i].ChangeToValue(0f);
        }
    }

    void Update()
    {
    }

    public void SearchAllValidMaterials()
    {
        SearchRecursive(transform);
    }

    /// <summary>
    /// Depth-first walk over this transform and its descendants; a renderer contributes each of its
    /// materials that has the property.
    /// </summary>
    private void SearchRecursive(Transform _trans)
    {
        Renderer rend_y = _trans.GetComponent<Renderer>();
        if (rend_y != null)
        {
            for (int i = 0; i < rend_y.materials.Length; i++)
            {
                if (rend_y.materials[i].HasProperty(variable_in_shader))
                {
                    list_materials_to_change.Add(rend_y.materials[i]);
                }
            }
        }
        for (int j = 0; j < _trans.childCount; j++)
        {
            SearchRecursive(_trans.GetChild(j));
        }
    }
}
