/*
 * Fades the _Desaturate float on every material in this object's hierarchy that has it. The value
 * goes to 1 when the linked energy receiver gains energy and to 0 when it loses it, over about one
 * second. Start subscribes to both events and applies the current energy state at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SChangeShaderValueHasEnergy : MonoBehaviour
{
    [SerializeField]
    private SEnergyReceiverComponent energy_component;
    private string variable_in_shader = "_Desaturate";
    private List<Material> list_materials_to_change = new List<Material>();

    void Start()
    {
        SearchAllValidMaterials();
        if (energy_component != null)
        {
            energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
            energy_component.OnEnergyLostEvent.AddListener(EnergyLost);
            
            // Applying the current state here makes the look match from the first frame instead of
            // waiting for the next energy event.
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
        StartCoroutine(RutineLerpToValue(1f));
    }

    void EnergyLost()
    {
        StartCoroutine(RutineLerpToValue(0f));
    }

    IEnumerator RutineLerpToValue(float _value_target)
    {
        float actual_time = 0f;
        float value_from;
        // The first material supplies the start value for all of them, so at least one matching
        // material must have been found.
        value_from = list_materials_to_change[0].GetFloat(variable_in_shader);

        while (true)
        {
            actual_time += Time.deltaTime;
            if (actual_time >= 1f)
            {
                break;
            }
            for (int i = 0; i < list_materials_to_change.Count; i++)
            {
                list_materials_to_change[i].SetFloat(variable_in_shader, Mathf.Lerp(value_from, _value_target, actual_time));
            }
            yield return null;
        }
    }

    public void SearchAllValidMaterials()
    {
        SearchRecursive(transform);
    }

    /// <summary>
    /// Depth-first walk over this transform and all its descendants; every renderer's materials
    /// that have the property are collected.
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
