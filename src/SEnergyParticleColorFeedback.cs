/*
 * Sets a color property on this renderer's materials to color_on or color_off, following the
 * linked energy receiver. Listeners are added in Awake; the materials are gathered and the current
 * state is applied in Start.
 */
using UnityEngine;
using System.Collections.Generic;


public class SEnergyParticleColorFeedback : MonoBehaviour {

    [SerializeField]
    private Color color_on;
    [SerializeField]
    private Color color_off;
    [SerializeField]
    private SEnergyReceiverComponent energy_component;

    [SerializeField] private string variable_in_shader = string.Empty;

    private List<Material> list_materials_to_change = new List<Material>();

    private void Awake()
    {
        // energy_component must be assigned in the inspector, because it is used here without a
        // null check.
        energy_component.OnEnergyReceivedEvent.AddListener(EnergyReceived);
        energy_component.OnEnergyLostEvent.AddListener(EnergyLost);
    }

    // Use this for initialization
    void Start()
    {
        SearchAllValidMaterials();
        if (energy_component.HasEnergy)
        {
            EnergyReceived();
        }else{
            EnergyLost();
        }
    }

    public void SearchAllValidMaterials()
    {
        foreach (Material material in GetComponent<Renderer>().materials)
        {
            if (material.HasProperty(variable_in_shader))
            {
                list_materials_to_change.Add(material);

            }
        }
    }

    /// <summary>
    /// An event raised between Awake and Start meets an empty list and changes nothing.
    /// </summary>
    public void EnergyReceived()
    {
        foreach (Material item in list_materials_to_change)
        {
            if (item.HasProperty(variable_in_shader))
            {
                item.SetColor(variable_in_shader, color_on);
            }
        }
    }

    public void EnergyLost()
    {
        foreach (Material item in list_materials_to_change)
        {
            if (item.HasProperty(variable_in_shader))
            {
                item.SetColor(variable_in_shader, color_off);
            }
        }
    }
}
