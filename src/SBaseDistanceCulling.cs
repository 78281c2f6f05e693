/*
 * Turns the renderers and colliders under this object on or off in a coroutine that spreads the
 * work across frames. The lists of SScriptCull wrappers are built lazily on the first hide by
 * walking the transform tree; when an SCombineMesh is present, the walk follows its ParentMeshes
 * instead of the direct children. UpdateObjectsAtRange chooses show or hide from range_distance
 * and restarts the coroutine, and showing restores each component's recorded default state. Start
 * subscribes to the player-state event and, at priority 9, to the islands manager's all-loaded
 * event, whose handler sets can_update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SBaseDistanceCulling : MonoBehaviour {


    public int range_distance;
    public List<float> list_range_distances = new List<float> ();

    protected float real_time;
    private float time_elapsed;
    /// <summary>
    /// Budget per frame slice, 0.75 ms, before the coroutine yields.
    /// </summary>
    private float treshold_time = 0.00075f;

    [SerializeField]
    public List<SScriptCull> list_renderers = new List<SScriptCull> ();
    [SerializeField]
    private List<SScriptCull> list_colliders = new List<SScriptCull> ();

    protected IEnumerator visible_rutine;

    protected Transform parent_combine_mesh;
    public Transform ParentCombineMeshes {
        get {
            return parent_combine_mesh;
        }
    }

    /// <summary>
    /// Set by SetParentCombineMesh; the combine-mesh parent then becomes the transform handed to
    /// the visibility coroutine.
    /// </summary>
    protected bool initialized;
    protected bool can_update;
    private float distance;



    /// <summary>
    /// Create list with all ren.
    /// </summary>
    
    protected void CreateListRenderers() {
        float start_time = Time.realtimeSinceStartup;
        
        AddRendererToList ( transform );

    }

    private void CreateListColliders () {
        AddColliderToList ( transform );
    }

    /// <summary>
    /// Depth-first; every collider in the subtree is recorded, including disabled ones.
    /// </summary>
    private void AddColliderToList(Transform _trans) {
        Collider _c = _trans.GetComponent<Collider> ();
        if (_c != null) {
            list_colliders.Add ( new SScriptCull ( _c, _c.enabled, SScriptCull.TYPE_CULL.COLLIDER ) );
        }
        for (int i = 0; i < _trans.childCount; i++) {
            AddColliderToList ( _trans.GetChild ( i ) );
        }
    }

    private void AddRendererToList ( Transform _trans ) {
        Renderer _r = _trans.GetComponent<Renderer> ();
        // Skips transforms whose name contains "collider" (case-sensitive) but still walks their
        // children.
        if (_r != null && !_trans.name.Contains("collider")) {
            list_renderers.Add ( new SScriptCull ( _r, _r.enabled, SScriptCull.TYPE_CULL.RENDERER ) );
        }
        for (int i = 0; i < _trans.childCount; i++) {
            // On a transform with SCombineMesh, each child iteration walks ParentMeshes instead of
            // that child.
            if (_trans.GetComponent<SCombineMesh> () == null)
                AddRendererToList ( _trans.GetChild ( i ) );
            else
                AddRendererToList ( _trans.GetComponent<SCombineMesh>().ParentMeshes.transform );
        }
    }

    public virtual void IslandLoaded () {
        can_update = true;
    }

    public void SetParentCombineMesh ( Transform _parent ) {
        parent_combine_mesh = _parent;
        initialized = true;
    }

	// Use this for initialization
	protected void Start () {
        Singleton.Instance.PlayerStateMachine.OnChangePlayerState.AddListener ( ChangeStateMachine );
        // Relies on the islands manager's Awake having created the event before this Start runs.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener ( IslandLoaded, 9);
    }
	
	// Update is called once per frame
	protected virtual void Update () {
    }

    void ChangeStateMachine() {
        if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT) {
        }
    }

    
    /// <summary>
    /// A range_distance of 0 means show, and any other value means hide. Any running pass is
    /// stopped first, so only the latest request completes.
    /// </summary>
    public virtual void UpdateObjectsAtRange () {
        
        if (visible_rutine != null) {
            StopCoroutine ( visible_rutine );
        }
        // Marks the start of the first time slice that the coroutine measures against.
        real_time = Time.realtimeSinceStartup;
        if (range_distance == 0) {
            if (parent_combine_mesh == null)
                visible_rutine = SetVisibleObjectsRutine ( true, transform );
            else
                visible_rutine = SetVisibleObjectsRutine ( true, parent_combine_mesh );
        }
        else {
            if (parent_combine_mesh == null)
                visible_rutine = SetVisibleObjectsRutine ( false, transform );
            else
                visible_rutine = SetVisibleObjectsRutine ( false, parent_combine_mesh );
        }
        
        StartCoroutine ( visible_rutine );
    }


    /// <summary>
    /// Set Visible all objects in range. 
    /// </summary>
    /// <returns></returns>
    protected IEnumerator SetVisibleObjectsRutine(bool _visibility, Transform _trans) {
        
        
        // Lists are collected only on a hide request while both are empty, so a show request
        // before any hide has nothing to restore.
        if (!_visibility && list_renderers.Count == 0 && list_colliders.Count == 0) {
            CreateListRenderers ();
            CreateListColliders ();
        }
        for (int i = 0;i < list_renderers.Count;i++) {
            if (!_visibility) {
                list_renderers[i].SetScriptEnabled ( _visibility );
            }
            else {
                list_renderers[i].SetScriptAsDefault ();
            }
            
            // Once the slice exceeds the threshold, the timer resets and the loop resumes next
            // frame.
            if (Time.realtimeSinceStartup - real_time > treshold_time) {
                //Stop rutine and continue later.
                Debug.Log ( "Has to stop rutine" );
                real_time = Time.realtimeSinceStartup;
                yield return null;
            }
        }

        for (int i = 0; i < list_colliders.Count; i++) {
            if (!_visibility) {
                list_colliders[i].SetScriptEnabled ( _visibility );
            }
            else {
                list_colliders[i].SetScriptAsDefault ();
            }

            if (Time.realtimeSinceStartup - real_time > treshold_time) {
                //Stop rutine and continue later.
                Debug.Log ( "Has to stop rutine" );
                real_time = Time.realtimeSinceStartup;
                yield return null;
            }
        }
            // Always yields at least one frame, even when both lists are empty.
            yield return null;
    }
}
