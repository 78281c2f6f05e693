// Stand-in for the camera effect RaymarchedClouds: draws nothing; it is turned on and off (enabled)
// and keeps the material it would draw with (materialUsed, made on first use), whose properties
// src sets and reads.
using UnityEngine;

public class RaymarchedClouds : MonoBehaviour
{
    private Material material;

    public Material materialUsed
    {
        get
        {
            if (material == null)
            {
                material = new Material((Shader)null);
                material.name = "RaymarchedClouds";
            }
            return material;
        }
    }
}
