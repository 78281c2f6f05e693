/*
 * Fades the emissive intensity of child materials toward 1 when the linked energy receiver gains
 * energy and toward 0 when it loses it. Awake subscribes to those events, Start gathers the
 * materials, and Update advances the fade.
 */
using System.Collections.Generic;
using UnityEngine;

public class SControlEmissive : MonoBehaviour
{
    [SerializeField]
    SEnergyReceiverComponent my_launcher;
    [SerializeField]
    float lerp_speed=1;

    List<Material> emmisive_mat_list = new List<Material>();
    Material my_mat;
    float initial_value,current_value,desired_value;
    bool lerping;
    float amount;

    private void Awake()
    {
        SetListener();
    }

    void Start()
    {
        LookForChildren();
    }

    void Update()
    {
        if(lerping)
        {
            // amount rises from 0, so at lerp_speed 1 a fade takes about one second. Once amount
            // reaches 1, Lerp returns desired_value exactly, which ends the fade.
            amount += Time.deltaTime * lerp_speed;
            current_value = Mathf.Lerp(initial_value, desired_value, amount);
            ChangeShaderValue(current_value);
            if (current_value == desired_value)
                lerping = false;

        }
    }

    void ChangeShaderValue(float _v)
    {
        foreach (Material _mat in emmisive_mat_list)
        {
            _mat.SetFloat("_EmissiveIntensity", _v);
        }
    }

    void TurnOnLight()
    {
        // Starting from current_value lets a fade reverse smoothly from wherever it stopped.
        initial_value = current_value;
        desired_value = 1;
        amount = 0;
        lerping = true;
    }

    void TurnOffLight()
    {
        initial_value = current_value;
        desired_value = 0;
        amount = 0;
        lerping = true;
    }

    public void SetListener()
    {
        if(my_launcher!=null)
        {
            my_launcher.OnEnergyReceivedEvent.AddListener(TurnOnLight);
            my_launcher.OnEnergyLostEvent.AddListener(TurnOffLight);
        }
    }

    void LookForChildren()
    {
        // Inactive children are included. The materials property gives per-renderer instances, so
        // changes affect only this object.
        MeshRenderer[] meshs = GetComponentsInChildren<MeshRenderer>(true);
        foreach(MeshRenderer _mesh in meshs)
        {
            foreach(Material _mat in _mesh.materials)
            {
                if(_mat.HasProperty("_EmissiveIntensity"))
                {
                    emmisive_mat_list.Add(_mat);
                }
            }
        }
    }
}
