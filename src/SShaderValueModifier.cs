/*
 * Eases one float property of one material toward a requested value. InitializeShaderValue must
 * run first to bind the material, property name and duration, and to remember the starting value
 * for ChangeToInitial. ChangeToValue then restarts a single coroutine from the property's current
 * value.
 */
using UnityEngine;
using System.Collections;

public class SShaderValueModifier : MonoBehaviour
{
    private string variable_name;
    private float initial_value;
    private Material material;
    private float actual_value;
    private float target_value;

    IEnumerator rutine;

    private float currentLerpTime;

    [SerializeField]
    private float lerpTime = 1f;

    public void InitializeShaderValue(Material _mat, string _variable_name, float _time_to_saturate)
    {
        material = _mat;
        variable_name = _variable_name;
        initial_value = material.GetFloat(variable_name);
        lerpTime = _time_to_saturate;
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public void ChangeToValue(float _new_value)
    {
        target_value = _new_value;
        actual_value = material.GetFloat(variable_name);
        if (rutine != null)
        {
            StopCoroutine(rutine);   
        }
        rutine = LerpToValue();
        StartCoroutine(rutine);
    }

    public void ChangeToInitial()
    {
        material.SetFloat(variable_name,initial_value);
    }

    IEnumerator LerpToValue()
    {
        float from_value = actual_value;
        currentLerpTime = 0f;

        while (true)
        {
            currentLerpTime += Time.deltaTime;
            // Clamping keeps t at most 1, so the eased curve ends exactly on the target.
            if (currentLerpTime > lerpTime)
            {
                currentLerpTime = lerpTime;
            }

            float t = currentLerpTime / lerpTime;
            // Smootherstep 6t^5 - 15t^4 + 10t^3 is slow at both ends; for example, t 0.25 gives
            // about 0.10 and t 0.5 gives 0.5.
            t = t * t * t * (t * (6f * t - 15f) + 10f);

            

            actual_value = Mathf.Lerp(from_value, target_value, t);
            material.SetFloat(variable_name, actual_value);

            yield return null;

            // Ends once the value is within 0.01 of the target, at the latest on the frame where t
            // reaches 1.
            if (Mathf.Abs(actual_value - target_value) < 0.01f)
            {
                break;
            }
        }
    }
}
