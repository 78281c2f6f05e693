/*
 * Mirrors another object's displacement texture onto this object's main texture and probes it.
 * Start copies the texture and its tiling once. Update then repeatedly re-reads the texture,
 * scrolls its offset with time, casts a ray down from star_pos and samples the main texture at the
 * hit point, storing the colour in pixel_color.
 */
using UnityEngine;

public class TestDisplacementScript: MonoBehaviour {

    public GameObject my_obj;

    /// <summary>
    /// Null when my_obj is unset or its _Displacement property is not a Texture2D, because of the
    /// as cast.
    /// </summary>
    private Texture2D heightmap;

    /// <summary>
    /// time_passed accumulates frame time; tme_cd is never assigned here, so it stays zero and the
    /// refresh runs on every frame after the first.
    /// </summary>
    private float time_passed, tme_cd;
    private float texture_tiling;

    [SerializeField]
    private Transform star_pos;

    private RaycastHit test_hit;

    public Color pixel_color; 

	private void Start () {
        if (my_obj != null) {
            heightmap = my_obj.GetComponent<MeshRenderer>().material.GetTexture("_Displacement") as Texture2D;
            texture_tiling = my_obj.GetComponent<MeshRenderer>().material.GetFloat("_RefractionTiling");
        }

        if (GetComponent<MeshRenderer>() != null) {
            GetComponent<MeshRenderer>().material.SetTexture("_MainTex", heightmap);
            // Scale is set only here; Update changes just the offset, so this tiling persists.
            GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(texture_tiling, texture_tiling));
        }
	}
	
	// Update is called once per frame
	private void Update () {
        if (time_passed > tme_cd) {
            time_passed = 0f;

            if (my_obj != null) {
                heightmap = my_obj.GetComponent<MeshRenderer>().material.GetTexture("_Displacement") as Texture2D;
                texture_tiling = my_obj.GetComponent<MeshRenderer>().material.GetFloat("_RefractionTiling");
            }
            
            if (GetComponent<MeshRenderer>() != null) {
                GetComponent<MeshRenderer>().material.SetTexture("_MainTex", heightmap);
                // Scrolls diagonally at 0.05 UV per second, e.g. at Time.time 10 the offset is
                // (0.5, 0.5).
                GetComponent<MeshRenderer>().material.SetTextureOffset("_MainTex", new Vector2(Time.time * 0.05f, Time.time * 0.05f));
                if (Physics.Raycast(star_pos.position, Vector3.down, out test_hit, 10f)) {
                    // The hit's world x and z are used directly as UV coordinates, with no
                    // conversion into texture space.
                    Vector2 pixel_uv = new Vector2(test_hit.point.x, test_hit.point.z);
                    pixel_uv.x = test_hit.point.x;
                    pixel_uv.y = test_hit.point.z;

                    Texture2D main_texture = GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                    Debug.Log(main_texture.GetPixelBilinear(pixel_uv.x, pixel_uv.y));
                    pixel_color = main_texture.GetPixelBilinear(pixel_uv.x, pixel_uv.y);
                }
            }
        }

        // Added after the check, so a refresh frame restarts the count from this frame's delta.
        time_passed += Time.deltaTime;
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(star_pos.position, 0.1f);
        Gizmos.DrawRay(star_pos.position, Vector3.down * 5f);
    }
}
