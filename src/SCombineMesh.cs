/*
 * Merges the meshes under this object into fewer objects once the islands are loaded.
 * RecursiveSearch walks every descendant and sorts renderers into SGroupMeshSameMaterials groups
 * keyed by layer, material names and submesh count, and colliders into per-layer
 * SGroupSameCollider groups. CombineAllGroups then builds one new object for each submesh of each
 * material group under the ParentCombineMesh child, which is then passed to any distance culling
 * component above. Finally, objects that carry a collider or SIgnoreDeleteAfterCombine move under
 * the ParentNotDeleted child, and every other original child is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCombineMesh : MonoBehaviour {

    /// <summary>
    /// Container for the combined mesh objects; its transform is passed to the culling components,
    /// and the destroy pass skips it.
    /// </summary>
    GameObject parent_meshes;

    /// <summary>
    /// Looked up in AllLogic rather than Start, and used in CombineGroup to apply island materials
    /// to tree tops; it is null when no IslandGenerator is above this object.
    /// </summary>
    IslandGenerator island_parent;
    List<SGroupMeshSameMaterials> list_group_materials = new List<SGroupMeshSameMaterials>();
    List<SGroupSameCollider> list_group_colliders = new List<SGroupSameCollider>();

    /// <summary>
    /// Holds originals that must survive the destroy pass; like parent_meshes it is a direct child,
    /// which is why both loops in DestroyUncombinedObjects skip it.
    /// </summary>
    GameObject parent_not_deleted_objects;


    public GameObject ParentMeshes
    {
        get { return parent_meshes; }
    }

    void Start()
    {
        // Both containers are created before AllLogic can run, because the combine and move steps
        // parent objects under them.
        parent_meshes = new GameObject();

        parent_meshes.transform.SetParent(transform);
        parent_meshes.name = "ParentCombineMesh";
        parent_meshes.tag = "CombineMeshes";

        parent_not_deleted_objects = new GameObject();

        parent_not_deleted_objects.transform.SetParent(transform);
        parent_not_deleted_objects.name = "ParentNotDeleted";

        if (Singleton.Instance.IslandsManager != null)
        {

            // When an islands manager exists, combining waits for its all-islands-loaded event;
            // otherwise it runs straight from Start.
            Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(AllLogic, 1);
        }
        else
        {
            AllLogic();
        }

    }  

	// Update is called once per frame
	void Update () {
	
	}

    void AllLogic()
    {
        island_parent = GetComponentInParent<IslandGenerator>();

        SearchAllCombinableObjects();

        CombineAllGroups();

        // The culling components receive the container only after CombineAllGroups has filled it.
        if (island_parent != null && island_parent.GetComponent<SIslandDistanceCulling>())
        {
            island_parent.GetComponent<SIslandDistanceCulling>().SetParentCombineMesh(parent_meshes.transform);
        }

        SBaseDistanceCulling parent_base_distances = TGScriptUtils.GetComponentParent<SBaseDistanceCulling>(transform);
        if (parent_base_distances != null)
        {
            parent_base_distances.SetParentCombineMesh(parent_meshes.transform);
        }

        // Destroying comes last so that the combine step can still read the source meshes and
        // transforms.
        DestroyUncombinedObjects();
    }

    void DestroyUncombinedObjects()
    {
        // Walking children from the end keeps the remaining indices valid while children are
        // reparented away. Example: if child B has a collider and children A and C do not, B moves
        // under ParentNotDeleted and the next loop destroys A and C.
        for (int j = transform.childCount - 1; j >= 0; j--)
        {
            if (transform.GetChild(j) != parent_meshes.transform && transform.GetChild(j) != parent_not_deleted_objects.transform)
            {
                MoveTransformToParentNotDeletedRecursively(transform.GetChild(j));
            }   
        }

        for (int i = transform.childCount - 1; i >= 0; i--)
        { 
            if (transform.GetChild(i) != parent_meshes.transform && transform.GetChild(i) != parent_not_deleted_objects.transform)
            {  
                // Destroy takes the whole subtree, so only objects moved out in the first loop
                // survive.
                Destroy(transform.GetChild(i).gameObject);
            }   
        }
    }

    /// <summary>
    /// A kept object takes its remaining children with it, and a kept object nested inside a
    /// discarded one is pulled out directly, so it survives the destroy pass.
    /// </summary>
    void MoveTransformToParentNotDeletedRecursively(Transform _transform)
    {
        if (_transform.GetComponent<Collider>() != null)
        {
            _transform.SetParent(parent_not_deleted_objects.transform);
        }
        else if (_transform.GetComponent<SIgnoreDeleteAfterCombine>() != null)
        {
            _transform.SetParent(parent_not_deleted_objects.transform);
        }        

        for (int i = _transform.childCount - 1; i >= 0; i--)
        {
            MoveTransformToParentNotDeletedRecursively(_transform.GetChild(i));
        }
    }


    void SearchAllCombinableObjects()
    {
        RecursiveSearch(transform);
    }

    void RecursiveSearch(Transform _trans)
    {
        // One node can join both a material group and a collider group, and groups fill in
        // depth-first hierarchy order.
        MeshRenderer renderer = _trans.GetComponent<MeshRenderer>();

        if (renderer != null)
        {           
            AddRenderer(_trans, renderer);
        }
      
        Collider collider = _trans.GetComponent<Collider>();

        if (collider != null)
        {
            AddCollider(_trans);
        }

        for (int i = 0; i < _trans.childCount; i++)
        {
            RecursiveSearch(_trans.GetChild(i));
        }
    }

    void AddCollider(Transform _trans)
    {
        for (int i = 0; i < list_group_colliders.Count; i++)
        {
            
            // The first group with the same layer takes the transform; otherwise a new group is
            // started for that layer.
            if (_trans.gameObject.layer == (int)list_group_colliders[i].layer_group)
            { 
                list_group_colliders[i].AddTransform(_trans);
                return;
            }
        }

        SGroupSameCollider group = new SGroupSameCollider();
        group.layer_group = _trans.gameObject.layer;
        group.AddTransform(_trans);
        list_group_colliders.Add(group);
    }

    void AddRenderer(Transform _trans, Renderer _renderer)
    {
        bool same = false;

        for (int i = 0; i < list_group_materials.Count; i++)
        {
            // same is reset for each candidate, so a mismatch with one group does not block a
            // match with the next.
            same = true;                      

            // A group is joined only if it is still open, has the same layer, material count and
            // submesh count, and both sides have a MeshFilter. list_transforms[0] always exists
            // because every group is created with one transform.
            if (list_group_materials[i].can_add_more && (int)list_group_materials[i].layer_group == _trans.gameObject.layer
                && list_group_materials[i].shared_materials.Length == _renderer.sharedMaterials.Length
                && list_group_materials[i].list_transforms[0].GetComponent<MeshFilter>() != null && _trans.GetComponent<MeshFilter>() != null
                && list_group_materials[i].list_transforms[0].GetComponent<MeshFilter>().sharedMesh.subMeshCount ==
                    _trans.GetComponent<MeshFilter>().sharedMesh.subMeshCount)
            {

                // Materials are compared slot by slot by name, not by reference, so distinct
                // materials with equal names share a group, and order matters: [A, B] does not
                // match [B, A].
                for (int j = 0; j < _renderer.sharedMaterials.Length; j++)
                {
                    if (list_group_materials[i].shared_materials[j].name != _renderer.sharedMaterials[j].name)
                    {
                        same = false;                        
                    }
                }

                if (same)
                {
                    list_group_materials[i].AddTransform(_trans);
                    return;
                }
            }
        }

        // When no open group matches, a new one is started. Its materials, layer and shader
        // component come from this first transform only.
        SGroupMeshSameMaterials new_group = new SGroupMeshSameMaterials();

        if (_trans.GetComponent<SAffectShaderPropertyLoveMeter>())
        {
            new_group.shader_properties = _trans.GetComponent<SAffectShaderPropertyLoveMeter>();
        }
        new_group.shared_materials = _renderer.sharedMaterials;
        new_group.layer_group = _trans.gameObject.layer;
        new_group.list_transforms.Add(_trans);
        list_group_materials.Add(new_group);
    }

    void CombineAllGroups()
    {
        for (int i = 0; i < list_group_materials.Count; i++)
        {
            CombineGroup(list_group_materials[i]);
        }
    }

    /// <summary>
    /// Rebuilds one layer's colliders on a single kinematic rigidbody object with gravity off. Box
    /// and sphere colliders are copied from world-space bounds, so a rotated box becomes a larger
    /// axis-aligned box and a sphere's radius is half the bounds' x size. Each mesh collider gets
    /// its own child that copies the source pose and shared mesh.
    /// </summary>
    void CombineGroup(SGroupSameCollider _same_collider)
    {
        GameObject combine_obj = new GameObject();
        combine_obj.transform.SetParent(parent_meshes.transform);
        Rigidbody rigidbody = combine_obj.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        rigidbody.Sleep();

        // World-space bounds centers are written as local centers, which line up only because this
        // object sits at the world origin with no rotation or scale from its parents.
        combine_obj.transform.position = Vector3.zero;
        combine_obj.name = "CombineColliders" + LayerMask.LayerToName(_same_collider.layer_group.value);
        combine_obj.layer = (System.Int32)_same_collider.layer_group;

        for (int i = 0; i < _same_collider.list_colliders.Count; i++)
        {
            if (_same_collider.list_colliders[i] is BoxCollider)
            {
                BoxCollider created_box_coll = combine_obj.AddComponent<BoxCollider>();
                created_box_coll.center = _same_collider.list_colliders[i].bounds.center;
                created_box_coll.size = _same_collider.list_colliders[i].bounds.size;
            }
            else if (_same_collider.list_colliders[i] is SphereCollider)
            {
                SphereCollider created_sphere_coll = combine_obj.AddComponent<SphereCollider>();
                created_sphere_coll.center = _same_collider.list_colliders[i].bounds.center;
                created_sphere_coll.radius = _same_collider.list_colliders[i].bounds.extents.x;
            }
            else if (_same_collider.list_colliders[i] is MeshCollider)
            {
                GameObject new_mesh_coll_obj = new GameObject();
                new_mesh_coll_obj.name = "MeshCollider " + LayerMask.LayerToName(_same_collider.layer_group.value);
                new_mesh_coll_obj.transform.SetParent(combine_obj.transform);
                new_mesh_coll_obj.transform.position = _same_collider.list_colliders[i].transform.position;
                new_mesh_coll_obj.transform.rotation = _same_collider.list_colliders[i].transform.rotation;
                new_mesh_coll_obj.transform.localScale = _same_collider.list_colliders[i].transform.localScale;
                new_mesh_coll_obj.layer = (System.Int32)_same_collider.layer_group;

                MeshCollider orig_mesh_coll = _same_collider.list_colliders[i] as MeshCollider;
                MeshCollider new_mesh_coll = new_mesh_coll_obj.AddComponent<MeshCollider>();

                new_mesh_coll.sharedMesh = orig_mesh_coll.sharedMesh;
                
            }
        }
    }

    /// <summary>
    /// Builds one object per submesh index from every mesh in the group. Example: three meshes with
    /// two submeshes each give two instance lists of three entries, and two objects named after the
    /// first mesh with suffixes 0 and 1, drawn with materials 0 and 1.
    /// </summary>
    void CombineGroup(SGroupMeshSameMaterials _group_materials)
    {
        // While the instances are collected, this transform is detached and moved to the origin,
        // so each localToWorldMatrix holds positions relative to this object; each result is later
        // moved back to this object's position.
        Transform old_parent = transform.parent;
        
        Vector3 old_pos = transform.localPosition;
        transform.SetParent(null);
        transform.position = Vector3.zero;

        MeshFilter[] meshfilters = _group_materials.ReturnAllMeshFilters();
        List<List<CombineInstance>> lists_combine_instances = new List<List<CombineInstance>>();

        if (meshfilters.Length == 0)
        {
            Debug.LogError("meshfilters length is 0");
        }
        else 
        {
            // Every mesh in a group has the first mesh's submesh count, as AddRenderer requires,
            // so indexing lists_combine_instances by j stays in range.
            for (int j = 0; j < meshfilters[0].sharedMesh.subMeshCount; j++)
            {
                lists_combine_instances.Add(new List<CombineInstance>());
            }
        }

        for (int i = 0; i < meshfilters.Length; i++)
        {
            for (int j = 0; j < meshfilters[i].sharedMesh.subMeshCount; j++)
            {
                CombineInstance combine_instance = new CombineInstance();
                combine_instance.mesh = meshfilters[i].sharedMesh;
                combine_instance.subMeshIndex = j;
                combine_instance.transform = meshfilters[i].transform.localToWorldMatrix;
                lists_combine_instances[j].Add(combine_instance);
            }
            
            // Source renderers are hidden so that originals kept under ParentNotDeleted do not
            // draw over the combined mesh.
            meshfilters[i].GetComponent<Renderer>().enabled = false;
        }

        transform.SetParent(old_parent);
        transform.localPosition = old_pos;

        // An empty group returns only after the transform has been restored.
        if (meshfilters.Length == 0)
        {
            return;
        }

        for (int i = 0; i < meshfilters[0].sharedMesh.subMeshCount; i++)
        {
            GameObject new_mesh_obj = new GameObject();

            new_mesh_obj.name = meshfilters[0].name + i;
            new_mesh_obj.layer = (System.Int32)_group_materials.layer_group;

            Vector3 original_position = transform.position;
            new_mesh_obj.transform.position = Vector3.zero;

            new_mesh_obj.AddComponent<MeshRenderer>();
            new_mesh_obj.AddComponent<MeshFilter>();

            new_mesh_obj.transform.GetComponent<MeshFilter>().mesh = new Mesh();
            new_mesh_obj.transform.GetComponent<MeshFilter>().mesh.subMeshCount = meshfilters[0].sharedMesh.subMeshCount;
            // With mergeSubMeshes true, each result holds a single submesh; useMatrices applies
            // the stored matrices.
            new_mesh_obj.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(lists_combine_instances[i].ToArray(), true, true);
            new_mesh_obj.transform.GetComponent<MeshFilter>().mesh.RecalculateBounds();            

            // Material i goes with submesh i, so the group's material array needs at least as many
            // entries as the mesh has submeshes.
            new_mesh_obj.GetComponent<MeshRenderer>().sharedMaterial = _group_materials.shared_materials[i];            

            if (_group_materials.shader_properties != null)
            {
                for (int n = 0; n < _group_materials.shader_properties.mat_to_affect.Count; n++)
                {
                    // A combined object gets its own copy of the group's shader component, set up
                    // through SetAsOther, only when its material is one that component lists.
                    if (_group_materials.shader_properties.mat_to_affect[n] == _group_materials.shared_materials[i])
                    {
                        SAffectShaderPropertyLoveMeter new_shader_affect_prop = new_mesh_obj.AddComponent<SAffectShaderPropertyLoveMeter>();

                        new_shader_affect_prop.mat_to_affect.Add(new_mesh_obj.GetComponent<MeshRenderer>().sharedMaterial);

                        new_shader_affect_prop.SetAsOther(_group_materials.shader_properties);
                    }
                }

            }

            new_mesh_obj.transform.gameObject.SetActive(true);
            new_mesh_obj.transform.SetParent(parent_meshes.transform);
            // The mesh was built around the origin, so moving the object to this object's position
            // puts its vertices back where the sources were.
            new_mesh_obj.transform.position = original_position;

            if (new_mesh_obj.layer == LayerMask.NameToLayer("IslandObjectSmall"))
            {
                new_mesh_obj.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            
            System.String name_shared_material = new_mesh_obj.GetComponent<MeshRenderer>().sharedMaterial.name;
            if (name_shared_material.Contains("tree") && name_shared_material.Contains("top"))
            {                       
                // Reading .material creates a per-renderer copy, so the random tone (0.8 to 1),
                // hue and saturation (0.75 to 1.25) differ for each combined object and leave the
                // shared material unchanged.
                new_mesh_obj.GetComponent<MeshRenderer>().material.SetFloat("_Tone", Random.Range(0.8f, 1f));
                new_mesh_obj.GetComponent<MeshRenderer>().material.SetFloat("_Hue", Random.Range(-0.01f, 0.01f));
                new_mesh_obj.GetComponent<MeshRenderer>().material.SetFloat("_Saturation", Random.Range(0.75f, 1.25f));

                if (island_parent != null)
                {                                         
                    if (island_parent.IslandsMaterials != null)
                    {                        
                        island_parent.IslandsMaterials.SetObjMaterials(new_mesh_obj);
                    }
                    else
                    {
                        Debug.LogError("Island parent Island materials is null in island " + island_parent.name);
                    }
                }
                else
                {
                    Debug.LogError("Island parent combining is null in island " + transform.name);
                }

            }            
        }        
    }
}

[System.Serializable]
public class SGroupMeshSameMaterials
{    
    /// <summary>
    /// Cap on the running vertex count. The mesh that passes it still joins and then closes the
    /// group: a group at 48,000 that takes a 3,000-vertex mesh reaches 51,000 and accepts nothing
    /// more.
    /// </summary>
    public const int max_vertex = 50000;
    public Material[] shared_materials;
    private System.Int32 vertex_count = 0;
    public LayerMask layer_group;
    public SAffectShaderPropertyLoveMeter shader_properties;

    public List<Collider> list_colliders = new List<Collider>();
    public List<Transform> list_transforms = new List<Transform>();
    /// <summary>
    /// AddRenderer joins only groups where this is still true, and AddTransform clears it.
    /// </summary>
    public bool can_add_more = true;

    /// <summary>
    /// With a limit of one, the first mesh whose name contains tree that arrives through
    /// AddTransform closes the group.
    /// </summary>
    private System.Int32 max_num_of_trees_mesh = 1;

    private System.Int32 actual_num_of_tree_mesh = 0;

    public void AddTransform(Transform _transform)
    {
        list_transforms.Add(_transform);
        vertex_count += _transform.GetComponent<MeshFilter>().sharedMesh.vertexCount;

        if (_transform.GetComponent<MeshFilter>().sharedMesh.name.Contains("tree"))
        {
            actual_num_of_tree_mesh++;

            if (actual_num_of_tree_mesh >= max_num_of_trees_mesh)
            {
                can_add_more = false;
            }
        }

        
        if (vertex_count > max_vertex)
        {
            can_add_more = false;
        }
    }

    /// <summary>
    /// Transforms without a MeshFilter are skipped, so the array can be shorter than
    /// list_transforms, or empty.
    /// </summary>
    public MeshFilter[] ReturnAllMeshFilters()
    {
        List<MeshFilter> all_mesh_filters = new List<MeshFilter>();

        for (int i = 0; i < list_transforms.Count; i++)
        {
            if (list_transforms[i].GetComponent<MeshFilter>() != null)
            {
                all_mesh_filters.Add(list_transforms[i].GetComponent<MeshFilter>());
            }
        }

        return all_mesh_filters.ToArray();
    }
    
}
