/*
 * Post-processes the camera image by rendering the player camera's view and the collider camera's
 * view with replacement shaders into temporary textures. The source is then blitted through a
 * material that receives these as _Player and _Mask.
 */
using UnityEngine;

public class TestImageEffect : MonoBehaviour {

    public Shader Shader, shader_colliders, shader_player;
    private Material mat_paint;

    public Camera cam_colliders, cam_player;

    private Camera render_cam;

	void Start () {
        if (Shader != null) {
            mat_paint = new Material(Shader);
        }
        // The helper camera is disabled so it renders only on the explicit calls below, and hidden
        // and unsaved.
        GameObject go = new GameObject();
        render_cam = go.AddComponent<Camera>();
        render_cam.enabled = false;
        render_cam.hideFlags = HideFlags.HideAndDontSave;

    }
	
	void Update () {

    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        // CopyFrom adopts that camera's transform and settings each frame before rendering.
        render_cam.CopyFrom(cam_player);
        RenderTexture render_texture = RenderTexture.GetTemporary(source.width, source.height, 16);
        render_cam.targetTexture = render_texture;
        // An empty replacement tag makes every object render with the replacement shader.
        render_cam.RenderWithShader(shader_player, string.Empty);
        render_cam.ResetReplacementShader();

        render_cam.CopyFrom(cam_colliders);
        RenderTexture render_texture_colliders = RenderTexture.GetTemporary(source.width, source.height, 16);
        render_cam.targetTexture = render_texture_colliders;
        render_cam.RenderWithShader(shader_colliders, string.Empty);
        render_cam.ResetReplacementShader();

        mat_paint.SetTexture("_Player", render_texture);
        mat_paint.SetTexture("_Mask", render_texture_colliders);

        Graphics.Blit(source, destination, mat_paint);
        // Temporaries are released only after the blit has read them.
        RenderTexture.ReleaseTemporary(render_texture);
        RenderTexture.ReleaseTemporary(render_texture_colliders);
    }
}
