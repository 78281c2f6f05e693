/*
 * Camera image effect that scales brightness. It disables itself when image effects or the shader
 * are unsupported. Otherwise it sets "_Brightness" on a lazily created material and blits each
 * frame through it.
 */
using UnityEngine;

public class SBrightnessImageEfect : MonoBehaviour
{
	public Shader shaderDerp;

	void Start ()
	{
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		if (!shaderDerp || !shaderDerp.isSupported)
			enabled = false;
	}

	private Material m_Material;
	private Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material (shaderDerp);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}	return m_Material;
		}
	}

	[Range (0.5f, 2f)]
	public float brightness = 1f;

	/// <summary>
	/// The material is destroyed here, and the property recreates it on next use.
	/// </summary>
	void OnDisable ()
	{
		if (m_Material) {
			DestroyImmediate (m_Material);
		}
	}

	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat ("_Brightness", brightness);
		Graphics.Blit (source, destination, material);
	}
}
