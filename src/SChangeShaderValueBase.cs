/*
 * Animates one float shader property on this renderer's materials between two inspector values.
 * Start collects the materials that have the property. ChangeValuesOn and ChangeValuesOff stop
 * every running fade, then start one LerpValue coroutine per material toward on_value or off_value
 * over lerpTime seconds, each starting from that material's current value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SChangeShaderValueBase : MonoBehaviour
{

    private float currentLerpTime;
    [SerializeField]
    private float off_value, on_value;
    private float target_value;
    
    [SerializeField]
    private string variable_in_shader = string.Empty;

    private List<Material> list_materials_to_change = new List<Material>();

    private List<IEnumerator> routine_list = new List<IEnumerator>();

    [SerializeField]
    private float lerpTime = 2f;

    void Start()
    {
        // Materials are gathered only here; a call made earlier finds an empty list and changes
        // nothing.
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
        // Renderer.materials returns per-renderer material instances, so the fades do not alter
        // the shared material assets.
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
        float initial_value = _material.GetFloat(variable_in_shader);
        target_value = _target_value;
        
        currentLerpTime = 0;    
        float current_value = initial_value;
        while (true)
        {
            currentLerpTime += Time.deltaTime;
            // Mathf.Lerp clamps t to 0..1. With lerpTime 2, a fade from 0 to 1 writes 0.5 after 1
            // s and exactly 1 on the frame that passes 2 s.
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

    public void ChangeValuesOn()
    {
        // Stopping the old fades first keeps an earlier fade from overwriting the property while
        // the new one runs.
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

    public void ChangeValuesOff()
    {
        foreach (IEnumerator item in routine_list)
        {
            StopCoroutine(item);
        }
        routine_list.Clear();
        for (int i = 0; i < list_materials_to_change.Count; i++)
        {
            ManageValueChange(list_materials_to_change[i],off_value);
        }
    }
}
