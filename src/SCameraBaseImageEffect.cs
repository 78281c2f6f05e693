/*
 * Copies each rendered camera frame through material_shader, but only once a 0.1 second delay
 * started in Start has passed. Until then OnRenderImage copies nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SCameraBaseImageEffect : MonoBehaviour
{
    public Material material_shader;
	private bool initialized;

    public virtual void Start()
    {
        StartCoroutine(InitializeDelayed());
        
    }

    IEnumerator InitializeDelayed()
    {
        yield return new WaitForSeconds(0.1f);
        Initialize();
    }

    void Initialize()
    {
		initialized = true;
    }

    public void OnRenderImage(RenderTexture _source, RenderTexture _destination)
    {
		if (initialized)
        	Graphics.Blit(_source, _destination, material_shader);
    }

}
