/*
 * Lighthouse puzzle box that shows its state by setting the "_ItsOn" and "_IsCompleted" float
 * properties on every material of the MeshRenderer on itself or its children, which is found in
 * Awake. It also saves its box type alongside the base box data. Loading reads the base data
 * first, then restores the type and applies the saved transform.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class SLighthouseBox : SBaseBox
{
    [SerializeField]
    private TEMPLE_BOX_TYPE lighthouse_type;
    [SerializeField]
    private SGhostBoxManager.GHOSTBOXTYPE ghost_type = SGhostBoxManager.GHOSTBOXTYPE.LIGHTHOUSE_LINE;
    private MeshRenderer mesh_renderer;

    private Vector3 debug_vel;

    private SLightHouseBoxData lighthouse_box_data = new SLightHouseBoxData();

    public TEMPLE_BOX_TYPE LighthouseType
    { get { return lighthouse_type; } }

    /// <summary>
    /// Sets the powered flag on every material; SLighthouseBoxEnd extends this.
    /// </summary>
    public virtual void EnergyReceived()
    {
        for(int i = 0; i < mesh_renderer.materials.Length; i++)
        {
            mesh_renderer.materials[i].SetFloat("_ItsOn", 1);
        }
    }

    public virtual void EnergyLost()
    {
        for (int i = 0; i < mesh_renderer.materials.Length; i++)
        {
            mesh_renderer.materials[i].SetFloat("_ItsOn", 0);
        }
    }

    /// <summary>
    /// Sets both flags together, so a completed box also reads as powered, and resetting it clears
    /// both.
    /// </summary>
    public void SetGraphicsAsCompleted(bool _value)
    {
        for (int i = 0; i < mesh_renderer.materials.Length; i++)
        {
            if(_value)
            {
                mesh_renderer.materials[i].SetFloat("_IsCompleted", 1);
                mesh_renderer.materials[i].SetFloat("_ItsOn", 1);
            }
            else
            {
                mesh_renderer.materials[i].SetFloat("_IsCompleted", 0);
                mesh_renderer.materials[i].SetFloat("_ItsOn", 0);
            }
        }
    }

    public override void Awake()
    {
        EnableKinematic();
        base.Awake();
        // Includes inactive children; every visual method depends on this lookup having run.
        mesh_renderer = GetComponentInChildren<MeshRenderer>(true);
    }

    // Use this for initialization
    public override void Start ()
    { base.Start(); }
	
	// Update is called once per frame
	public override void Update ()
    {

    }

    public override void DoLogicAfterLoad()
    { }

    public override SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType()
    {
        return ghost_type;
    }

    /// <summary>
    /// This empty override means the base collision handling never runs for these boxes.
    /// </summary>
    public override void OnCollisionEnter(Collision collision)
    { }

    /// <summary>
    /// Compares centers on the horizontal plane only: centers (0,3,0) and (0.3,0,0.4) flatten to a
    /// distance of 0.5, which is under 0.55, so the result is true.
    /// </summary>
    private bool OtherBoxIsVerticalToMe(SLighthouseBox _other)
    {
        Vector3 this_center = Center;
        Vector3 other_center = _other.Center;
        this_center.y = other_center.y = 0;
        if(Vector3.Distance(other_center, this_center) < 0.55f)
        {
            return true;
        }
        return false;
    }

    public override void CustomPlacement(bool _from_pull_manager = false)
    {
    }

    public virtual void HighlightAsUnused()
    {
        StartCoroutine(DoHighlighted());
    }

    /// <summary>
    /// Clears the powered flag on all materials, then ends after one frame.
    /// </summary>
    private IEnumerator DoHighlighted()
    {
        for (int i = 0; i < mesh_renderer.materials.Length; i++)
        {
            mesh_renderer.materials[i].SetFloat("_ItsOn", 0);
        }

        yield return null;
    }

    public override SBaseSaveData DataToSave
    {
        get
        {
            return lighthouse_box_data;
        }
    }

    public override void SaveElement()
    {
        // The type goes into the record before the base save runs.
        lighthouse_box_data.lighthouse_type_data = LighthouseType;
        base.SaveElement();
    }

    public override void LoadElement()
    {
        base.LoadElement();
        // Relies on the base load having filled box_data with an SLightHouseBoxData.
        lighthouse_box_data = (SLightHouseBoxData)box_data;
        lighthouse_type = lighthouse_box_data.lighthouse_type_data;
        PlaceAsLoaded(false);
    }

    public override void PlaceAsLoaded(bool _called_from_base = true)
    {
        // Ignores the flag and only applies the saved transform data.
        box_data.transform_data.SetObjectAsData(transform);
    }
}

/// <summary>
/// Per-box save record; the puzzle reads lighthouse_type_data to choose which prefab to rebuild.
/// </summary>
[System.Serializable]
public class SLightHouseBoxData : SBaseBoxData
{
    public TEMPLE_BOX_TYPE lighthouse_type_data;
}
