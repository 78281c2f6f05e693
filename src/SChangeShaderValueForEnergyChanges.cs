/*
 * Energy-driven form of the same shader fade. As an IEnergyFeedback it is driven by EnergyReceived
 * and EnergyLost, which stop every running fade. They then lerp the chosen float property of each
 * matching material on this renderer toward on_value or off_value over lerpTime seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SChangeShaderValueForEnergyChanges : MonoBehaviour, IEnergyFeedback
{
    private float currentLerpTime;
    [SerializeField]
    private float off_value, on_value;
    private float target_value;
    [SerializeField]
    private Color color_on;
    [SerializeField]
    private Color color_off;

    [SerializeField] private string variable_in_shader = string.Empty;

    private List<Material> list_materials_to_change = new List<Material>();

    private List<IEnumerator> routine_list = new List<IEnumerator>();

    [SerializeField]
    private float lerpTime = 2f;

    void Start()
    {
        // Materials are gathered here; an energy call that arrives before Start finds an empty
        // list and changes nothing.
        SearchAllValidMaterials();
    }

    private void Update()
    {
    }

    void ManageValueChange(Material _mat, float _val)
    {
        target_value = _val;
        IEnumerator rutin = LerpValue(_mat, target_value);
        routine_list.Add(rutin);
        StartCoroutine(rutin);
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

    IEnumerator LerpValue(Material _material, float _target_value)
    {
        // Each fade starts from the material's current value, so an interrupted fade continues
        // from where it stopped instead of jumping.
        float initial_value = _material.GetFloat(variable_in_shader);
        target_value = _target_value;

        currentLerpTime = 0;
        float current_value = initial_value;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            // t passes 1 on the last frame and Mathf.Lerp clamps it, so the final write is exactly
            // the target. For example, with lerpTime 2 and a fade from 0 to 1, the value is 0.5 at
            // 1 s.
            float t = currentLerpTime / lerpTime;

            current_value = Mathf.Lerp(initial_value, target_value, t);
            _material.SetFloat(variable_in_shader, current_value);
            yield return null;
            if (currentLerpTime > lerpTime)
            {
                break;
            }
        }
    }

    public void EnergyReceived()
    {
        // Stopping the old coroutines first prevents two fades from writing the same property at
        // once.
        foreach (IEnumerator item in routine_list)
        {
            StopCoroutine(item);
        }
        routine_list.Clear();
        for (int i = 0; i < list_materials_to_change.Count; i++)
        {
            ManageValueChange(list_materials_to_change[i], on_value);
        }
    }

    public void EnergyLost()
    {
        foreach (IEnumerator item in routine_list)
        {
            StopCoroutine(item);
        }
        routine_list.Clear();
        for (int i = 0; i < list_materials_to_change.Count; i++)
        {
            ManageValueChange(list_materials_to_change[i], off_value);
        }
    }
}
