/*
 * Declares OnEnable and OnDisable callbacks that do nothing.
 */
using UnityEngine;

public class SDebugActivation : MonoBehaviour
{
    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }
}
