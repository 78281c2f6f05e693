/*
 * Fades the "_Opacity" float on every material of all child renderers toward 1 to fade in or 0 to
 * fade out. Renderers are gathered once in Start. Each fade call stops the running fade coroutine
 * and starts a new one that eases the value with SmoothDamp, capped by max_speed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SFadeParticles : MonoBehaviour
{
	List<Renderer> list_renderes = new List<Renderer>();
	Coroutine fade_routine;
    [SerializeField]
	private float max_speed = 0.5f;

	void Start () 
	{
		list_renderes.AddRange(GetComponentsInChildren<Renderer>());
	}

	public void FadeInParticles()
	{
		if (fade_routine != null) StopCoroutine(fade_routine);
		fade_routine = StartCoroutine(DoFadeRutine(1f));
	}

	public void FadeOutParticles()
	{
		if (fade_routine != null) StopCoroutine(fade_routine);
		fade_routine = StartCoroutine(DoFadeRutine(0f));
	}

	IEnumerator DoFadeRutine(float _target)
	{
		// The fade starts from the first renderer's current value, so at least one child renderer
		// must exist and Start must have run.
		float initial_value = list_renderes[0].material.GetFloat("_Opacity");
		float actual_value = initial_value;
		float cur_vel = 0f;

		// The loop never ends; each fade call stops the previous fade coroutine, so only one
		// drives the value at a time.
		while (true)
		{
			actual_value = Mathf.SmoothDamp(actual_value, _target, ref cur_vel, Time.deltaTime, max_speed);
			
			for(int i = 0;i < list_renderes.Count; i++)
			{
				for(int j = 0;j < list_renderes[i].materials.Length; j++)
				{
					list_renderes[i].materials[j].SetFloat("_Opacity", actual_value);
				}
			}
            yield return null; 
        }
	}

}
