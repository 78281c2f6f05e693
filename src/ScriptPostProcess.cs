/*
 * Camera image effect: each rendered frame is blitted through mat into destination, then source is
 * set as mat's _MainTex.
 */
using UnityEngine;

public class ScriptPostProcess : MonoBehaviour { 
	
	public Material mat;

	void Start () {
	
	}
	
	void Update () {
	
	}
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination, mat);
	  	mat.SetTexture("_MainTex", source);
		destination = (RenderTexture)mat.GetTexture("_MainTex");
	}
	
	
}
