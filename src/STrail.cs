/*
 * Draws a ribbon mesh behind this object in a separate GameObject that is built once all islands
 * are loaded. Every frame TrailGuide appends a left/right sample pair half a unit below the
 * object, keeps the list capped and widens the older pairs. While the trail is shown,
 * UpdateOptimizedTrail copies the newest samples into a fixed vertex buffer, clears and ramps
 * alpha at both ends, and scrolls the UVs. A fade state (IN, SHOWING, OUT, HIDDEN) drives the
 * material's _Opacity from the boat's state and speed, and while the boat is docked the trail only
 * fades out.
 */
using UnityEngine;
using System.Collections.Generic;

public class STrail : MonoBehaviour 
{
    Mesh my_mesh;
    Mesh created_mesh;
    GameObject my_trail;
    [SerializeField]
    Material my_mat;

    [SerializeField]
    float initial_width = 0.01f;
    [SerializeField]
    float end_width = 0.05f;
    [SerializeField]
    float tile_scale = 0.1f;
    List<Vector3> trail_pos_list = new List<Vector3>();
    /// <summary>
    /// Fixed buffer of 2 * trail_length + 2 vertices (82 for the default 40), filled from the
    /// newest samples; low indices are the tail and high indices the head.
    /// </summary>
    List<Vector3> vert_pos_list = new List<Vector3>();

    [SerializeField]
    private int back_fade_start = 5;
    [SerializeField]
    private int back_fade_length = 5;
    [SerializeField]
    private int front_fade_start = 10;
    [SerializeField]
    private int front_fade_length = 5;

    private Color default_color = Color.white;
    float linear_result;

    [SerializeField]
    int trail_length = 40;
    int[] opt_triangle_array;
    List<int> opt_triangle_list = new List<int>();
    Color[] opt_colors_array;
    List<Color> opt_vert_colors = new List<Color>();
    private List<Vector2> opt_uv_list = new List<Vector2>();

    /// <summary>
    /// InitializeTrail sets this to trail_length * 2 + 40 (120 by default), so the history holds
    /// more samples than the buffer shows.
    /// </summary>
    int trail_guide_length = 80;
    enum FADESTATE { IN, OUT, SHOWING, HIDDEN};
    FADESTATE trial_state = FADESTATE.IN;
    [SerializeField][Tooltip("Speed at which the whole texture fades when it disappears.")]
    float fade_speed_all = 1.0f;
    private bool show_trail = false;

    private float trail_y;

    private bool do_fade = true;

    [SerializeField]
    float min_speed_limit_to_fade = 1.3f;

    /// <summary>
    /// Update stays off until the islands-loaded event runs InitializeTrail and the mesh exists.
    /// </summary>
    void Start ()
    {
        enabled = false;
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(InitializeTrail, 10);
    }

    /// <summary>
    /// Also reached through RestartTrail. It drops the old trail object, builds a new mesh, clears
    /// the history and sets the state to OUT, which settles into HIDDEN until CheckBoatSpeed asks
    /// for the trail.
    /// </summary>
    void InitializeTrail ()
    {
        if (my_trail != null)
        {
            Destroy (my_trail);
        }

        trail_y = transform.position.y;
        trail_y -= 0.5f;

        my_trail = new GameObject ();
        my_trail.name = gameObject.name + " Trail";
        my_trail.AddComponent<MeshFilter> ();
        my_trail.AddComponent<MeshRenderer> ();
        my_mesh = my_trail.GetComponent<MeshFilter> ().mesh;
        trail_guide_length = trail_length * 2 + 40;

        OptimizedTrail();
        ChangeTrailState (FADESTATE.OUT);
        trail_pos_list.Clear ();
        enabled = true;
    }
	
	void Update () 
	{
        // While docked, nothing is sampled or rebuilt; the trail fades out, and once it is HIDDEN
        // Update returns at once.
        if (Singleton.Instance.BoatManager.GetBoatState() as SDocked != null)
        {
            if(trial_state != FADESTATE.HIDDEN)
            {
                ChangeTrailState(FADESTATE.OUT);
                FadeAllOut();
                return;
            }
            else if(trial_state == FADESTATE.HIDDEN)
            {
                return;
            }
           
        }

        // Sampling runs even while the trail is hidden, so the history is current when it fades
        // back in.
        TrailGuide();

        if(show_trail)
        {
            UpdateOptimizedTrail();
        }


        switch (trial_state)
        {
            case FADESTATE.IN:
                FadeAllIn();
                break;
            case FADESTATE.OUT:
                FadeAllOut();
                break;
            case FADESTATE.SHOWING:
                break;
            case FADESTATE.HIDDEN:
                break;
        }

        CheckBoatSpeed();

    }

    /// <summary>
    /// In the trailer state only SAILING shows the trail. Otherwise, with the default limit 1.3, a
    /// speed above 2.3 shows it, a speed below 1.3 hides it, and in between the last decision
    /// stands.
    /// </summary>
    void CheckBoatSpeed()
    {
        if (Singleton.Instance.BoatManager.GetBoatState() as STrailerBoatState != null)
        {
            if(Singleton.Instance.BoatManager.Trailer_Boat_State.current_trailer_boat_state == STrailerBoatState.TRAILERBOATSTATE.SAILING)
            {
                do_fade = false;
            }
            else
            {
                do_fade = true;
            }
        }
        else
        {
            if (Singleton.Instance.BoatManager.GetBoatNavigation().CurrentBoatSpeed > min_speed_limit_to_fade + 1.0f)
            {
                do_fade = false;
            }
            else if (Singleton.Instance.BoatManager.GetBoatNavigation().CurrentBoatSpeed < min_speed_limit_to_fade)
            {
                do_fade = true;
            }
        }


        if(!do_fade)
        {
            if(trial_state != FADESTATE.SHOWING)
            {
                show_trail = true;
                ChangeTrailState(FADESTATE.IN);
            }
        }
        else
        {
            if (trial_state != FADESTATE.HIDDEN)
            {
                ChangeTrailState(FADESTATE.OUT);
            }
        }
    }

    /// <summary>
    /// Sets opacity without touching the fade state, so the next fade continues from this value.
    /// </summary>
    public void SetFade (float _f)
    {
        my_trail.GetComponent<MeshRenderer> ().material.SetFloat ("_Opacity", _f);
    }

    void ChangeTrailState (FADESTATE _state)
    {
        if (trial_state != _state)
        {
            trial_state = _state;
        }
    }

    void UpdateOptimizedTrail ()
    {
        my_mesh.Clear ();

        // Takes the newest samples. With 120 samples and 82 vertices, c starts at 38, so samples
        // 38 to 119 fill vertices 0 to 81; with fewer samples than vertices the previous positions
        // stay.
        if (vert_pos_list.Count <= trail_pos_list.Count)
        {
            int c = 0;
            c = trail_pos_list.Count - vert_pos_list.Count;

            for (int i = 0; i < vert_pos_list.Count; i++)
            {
                vert_pos_list[i] = trail_pos_list[c];
                c++;
            }
        }

        OptimizedFadeBack ();
        OptimizedFadeFront ();

        my_mesh.vertices = vert_pos_list.ToArray ();
        my_mesh.triangles = opt_triangle_array;
        my_mesh.colors = opt_colors_array;
        UpdateOptimizedUvs ();
        my_trail.GetComponent<MeshFilter> ().mesh = my_mesh;
    }

    /// <summary>
    /// Adds tile_scale * deltaTime to every v coordinate each frame, which scrolls the texture
    /// along the trail at tile_scale UV units per second.
    /// </summary>
    void UpdateOptimizedUvs ()
    {
        for (int i = 0; i < opt_uv_list.Count; i++)
        {
            opt_uv_list[i] = new Vector2 (opt_uv_list[i].x, opt_uv_list[i].y + (tile_scale * Time.deltaTime));
        }
        my_mesh.uv = opt_uv_list.ToArray ();
    }


    /// <summary>
    /// Builds the topology once; per-frame rebuilds only rewrite positions, colors and UVs. Step i
    /// joins pair i to pair i + 1 with two triangles, so the last step (i = 39 by default) reaches
    /// vertex 81.
    /// </summary>
    void OptimizedTrail ()
    {
        vert_pos_list.Clear ();
        opt_vert_colors.Clear ();
        opt_uv_list.Clear ();
        opt_triangle_list.Clear ();

        default_color.a = 1.0f;

        for (int i = 0; i < trail_length; i++)
        {
            if (i == 0)
            {
                vert_pos_list.Add (transform.position);
                vert_pos_list.Add (transform.position);
                vert_pos_list.Add (transform.position);
                vert_pos_list.Add (transform.position);
                opt_vert_colors.Add (default_color);
                opt_vert_colors.Add (default_color);
                opt_vert_colors.Add (default_color);
                opt_vert_colors.Add (default_color);
            }
            else
            {
                vert_pos_list.Add (Vector3.zero);
                vert_pos_list.Add (Vector3.zero);

                opt_vert_colors.Add (default_color);
                opt_vert_colors.Add (default_color);
            }

            opt_triangle_list.Add (i * 2);
            opt_triangle_list.Add (i * 2 + 3);
            opt_triangle_list.Add (i * 2 + 1);

            opt_triangle_list.Add (i * 2);
            opt_triangle_list.Add (i * 2 + 2);
            opt_triangle_list.Add (i * 2 + 3);
        }

        opt_triangle_array = opt_triangle_list.ToArray ();
        opt_colors_array = opt_vert_colors.ToArray ();

        default_color.a = 0.0f;
        // One UV per vertex: v = j / Count, giving 0, 2/82, ..., 80/82, with u 0 on the left
        // vertex and 1 on the right.
        for (int j = 0; j < vert_pos_list.Count; j += 2)
        {
            opt_uv_list.Add (new Vector2 (0, (float) j / (float) vert_pos_list.Count)); 
            opt_uv_list.Add (new Vector2 (1, (float) j / (float) vert_pos_list.Count));
        }

        SetOptimizedMesh ();
    }

    /// <summary>
    /// Moves _Opacity toward 0 at fade_speed_all per second. Below 0.05 it snaps to 0 and enters
    /// HIDDEN, which also stops mesh rebuilds; from 1 at speed 1 this takes about 0.95 seconds.
    /// </summary>
    void FadeAllOut ()
    {
        float fade = my_trail.GetComponent<MeshRenderer>().material.GetFloat("_Opacity");
        if (fade > 0.05f)
        {
            fade = Mathf.MoveTowards(fade, 0.0f, Time.deltaTime * fade_speed_all);
        }
        else
        {
            fade = 0.0f;
            ChangeTrailState(FADESTATE.HIDDEN);
            show_trail = false;
        }
        my_trail.GetComponent<MeshRenderer>().material.SetFloat("_Opacity", fade);
    }

    /// <summary>
    /// Fades in at half that speed and snaps to 1 from 0.95, entering SHOWING; from 0 at speed 1
    /// this takes about 1.9 seconds.
    /// </summary>
    void FadeAllIn ()
    {
        float fade = my_trail.GetComponent<MeshRenderer> ().material.GetFloat ("_Opacity");
        if (fade < 0.95f)
        {
            fade = Mathf.MoveTowards(fade, 1.0f, Time.deltaTime * fade_speed_all/2.0f);
        }
        else
        {
            fade = 1.0f;
            ChangeTrailState (FADESTATE.SHOWING);
        }
        my_trail.GetComponent<MeshRenderer> ().material.SetFloat ("_Opacity", fade);
    }

   

    /// <summary>
    /// Also assigns my_mat, the material whose _Opacity the fades read and write.
    /// </summary>
    void SetOptimizedMesh ()
    {
        my_mesh.vertices = vert_pos_list.ToArray ();
        my_mesh.triangles = opt_triangle_array;
        my_mesh.uv = opt_uv_list.ToArray ();
        my_mesh.colors = opt_colors_array;

        my_trail.GetComponent<MeshFilter> ().mesh = my_mesh;
        my_trail.GetComponent<MeshRenderer> ().material = my_mat;
    }

    /// <summary>
    /// At the cap the oldest pair is dropped before the new pair is added, so the count stays at
    /// trail_guide_length; on an empty history the first pair is added twice.
    /// </summary>
    void TrailGuide ()
    {

        if (trail_pos_list.Count >= trail_guide_length)
        {
            trail_pos_list.RemoveRange (0, 2);
        }

        Vector3 new_pos_a = transform.position;
        Vector3 new_pos_b = transform.position;
        new_pos_a.y -= 0.5f;
        new_pos_b.y -= 0.5f;

        if (trail_pos_list.Count == 0)
        {
            trail_pos_list.Add (new_pos_a);
            trail_pos_list.Add (new_pos_b);
        }
        trail_pos_list.Add (new_pos_a);
        trail_pos_list.Add (new_pos_b);
           
        ModifyWidth();
    }

    /// <summary>
    /// From the tail, vertices below back_fade_start get alpha 0 and the next back_fade_length
    /// pairs ramp by count / back_fade_length. With the defaults 5 and 5, pairs at 0, 2 and 4 are
    /// clear, pairs at 6 to 14 get 0, 0.2, 0.4, 0.6 and 0.8, and later pairs keep their alpha.
    /// </summary>
    void OptimizedFadeBack ()
    {
        if (vert_pos_list.Count < 4)
        {
            return;
        }

        int count = 0;
        for (int i = 0; i < vert_pos_list.Count; i += 2)
        {
            if (i >= back_fade_start)
            {
                if (count < back_fade_length)
                {

                    float alpha = LinearFormula(new Vector2(0, 0), new Vector2(back_fade_length, 1.0f), count);
                    Color c = opt_colors_array[i];
                    c.a = alpha;
                    opt_colors_array[i] = c;
                    opt_colors_array[i + 1] = c;
                    count++;
                }
            }
            else
            {
                Color c = opt_colors_array[i];
                c.a = 0.0f;
                opt_colors_array[i] = c;
                opt_colors_array[i + 1] = c;
            }
        }
    }

    /// <summary>
    /// Works the same way from the head, stepping down odd indices and writing i and i - 1. With 82
    /// vertices and the defaults 10 and 5, vertices 72 to 81 are clear and the pairs ending at 71
    /// down to 63 ramp from 0 to 0.8.
    /// </summary>
    void OptimizedFadeFront ()
    {
        if (vert_pos_list.Count < 4)
        {
            return;
        }

        int count = 0;
        for (int i = vert_pos_list.Count - 1; i >= 0; i -= 2)
        {
            if (i <= vert_pos_list.Count - front_fade_start)
            {
                if (count < front_fade_length)
                {
                    float alpha = LinearFormula(new Vector2(0, 0), new Vector2(front_fade_length, 1.0f), count);
                    Color c = opt_colors_array[i];
                    c.a = alpha;
                    opt_colors_array[i] = c;
                    opt_colors_array[i - 1] = c;
                    count++;
                }
            }
            else
            {
                Color c = opt_colors_array[i];
                c.a = 0.0f;
                opt_colors_array[i] = c;
                opt_colors_array[i - 1] = c;
            }
        }
    }

    /// <summary>
    /// Sets the newest pair initial_width to each side along the object's current right axis, then
    /// pushes every older pair a little further apart each frame, so older samples spread widest.
    /// With 120 entries and the defaults, pair 0 moves 0.01 / 60 per side per frame and pair 116
    /// about 0.0293 / 60; count / 2 is integer division.
    /// </summary>
    void ModifyWidth ()
    {
        if (trail_pos_list.Count < 2)
        {
            return;
        }
        Vector3 new_pos = transform.position;
        new_pos.y -= 0.5f;

        trail_pos_list[trail_pos_list.Count - 2] = new_pos + transform.forward.normalized*2;
        trail_pos_list[trail_pos_list.Count - 1] = new_pos + transform.forward.normalized*2;

        trail_pos_list[trail_pos_list.Count - 2] = new_pos - initial_width * transform.right.normalized;
        trail_pos_list[trail_pos_list.Count - 1] = new_pos + initial_width * transform.right.normalized;

        for(int  i = 0; i <= trail_pos_list.Count - 3; i+= 2)
        {
            linear_result = LinearFormula(new Vector2 (0, initial_width), new Vector2 (trail_pos_list.Count * 2, end_width), i);
            linear_result /= trail_pos_list.Count / 2;
            Vector3 side_offset = transform.right.normalized * linear_result;
            // Zeroing y keeps the spread horizontal when the object tilts.
            side_offset.y = 0;

            trail_pos_list[i] = trail_pos_list[i] - side_offset;
            trail_pos_list[i + 1] = trail_pos_list[i +1] + side_offset;
        }
    }

    Vector3 SpreadDir (Vector3 _l, Vector3 _r)
    {
        return  (_l-_r).normalized + transform.right;
    }

    public void RestartTrail ()
    {
        InitializeTrail ();
    }

   

    /// <summary>
    /// Evaluates the line through two points at _value as y1 + slope * (_value - x1); for the
    /// points (0, 0) and (5, 1) and a value of 3 it gives 0.6.
    /// </summary>
    float LinearFormula (Vector2 _point_a, Vector2 _point_b, float _value)
    {
        float x1 = _point_a.x;
        float y1 = _point_a.y;
        float x2 = _point_b.x;
        float y2 = _point_b.y;

        float slope = (y2 - y1) / (x2 - x1);

        float result_final = slope * _value - slope * x1 + y1;
        return result_final;
    }
}
