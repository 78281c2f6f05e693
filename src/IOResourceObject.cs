/*
 * A pickable world resource. Interacting shows a hold-to-fill button, and when it fills the asset
 * goes into the inventory, interaction ends and the linked island tile is told. If the asset has a
 * picked-state prefab, a hidden copy made in Start replaces the visible renderers; otherwise the
 * object is marked free in its pool.
 */
using UnityEngine;

public class IOResourceObject : IOBasicObject 
{
    public ObjectAsset resource_object;
    private GameObject picked_object;
    /// <summary>
    /// Set only by AddObject.
    /// </summary>
    private bool is_picked;

    public bool IsPicked()
    {
        return is_picked;
    }

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.PICK;
        }
    }

    public override void Start()
    {
        // Builds the picked variant up front and hidden, so that ChangeToPicked only has to toggle
        // it.
        if(resource_object != null && resource_object.obj.go_picked != null)
        {
            picked_object = Instantiate(resource_object.obj.go_picked);
            picked_object.transform.SetParent(this.transform);
            picked_object.transform.localPosition = Vector3.zero;
            picked_object.transform.rotation = transform.rotation;
            picked_object.SetActive(false);
        }

        base.Start();
    }    

    public override void EnterRangeWithPlayer()
    {
        base.EnterRangeWithPlayer();
    }

    /// <summary>
    /// Does not call the base handler; the pick happens only when the button fill completes and
    /// calls AddObject.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        Singleton.Instance.UI_Manager.ShowFilledButton(
            new UnityEngine.Events.UnityAction(AddObject), null);
    }

    /// <summary>
    /// Stops any fill in progress, so leaving range cancels a partly held pick.
    /// </summary>
    public override void HideUI()
    {
        Singleton.Instance.UI_Manager.ForceStopFilledButton();
        base.HideUI();
    }

    private void AddObject()
    {
        is_picked = true;
        CanInteract = false;

        Singleton.Instance.InventoryManager.AddObjectToInventory(resource_object.obj);
        Singleton.Instance.WorldInteraction.ObjectExit(this.gameObject, Singleton.Instance.PlayerStateMachine.PlayerState);

        if (linked_tile is IslandTileResource)
        {
            IslandTileResource island_tile_resource = linked_tile as IslandTileResource;
            island_tile_resource.ResourcePicked();
        }

        if (resource_object.obj.go_picked != null)
        {
            ChangeToPicked();
        }
        else
        {
            //se desactiva el objeto, aqui asociado 
            if (GetComponent<IPooleableObject>() != null)
                GetComponent<IPooleableObject>().IsFree = true;
        }
    }

    /// <summary>
    /// The picked copy's renderers stay enabled here, but deactivating its GameObject hides them.
    /// </summary>
    private void ChangeToNormal()
    {       
        ActiveMeshRecursive(this.transform, true);
        picked_object.SetActive(false);
    }
    /// <summary>
    /// Order matters: hiding every renderer under this object also hides the picked copy, which is
    /// a child, so its renderers are enabled again afterwards.
    /// </summary>
    private void ChangeToPicked()
    {        
        ActiveMeshRecursive(this.transform, false);

        picked_object.SetActive(true);
        ActiveMeshRecursive(picked_object.transform, true);
    }

    /// <summary>
    /// Walks the transform and all of its descendants depth-first, setting the enabled flag of each
    /// Renderer it finds.
    /// </summary>
    void ActiveMeshRecursive(Transform _transform, bool _value)
    {
        if(_transform.GetComponent<Renderer>())
        {
            _transform.GetComponent<Renderer>().enabled = _value;
        }
        for(int i = 0; i < _transform.childCount; i++)
        {
            ActiveMeshRecursive(_transform.GetChild(i).transform, _value);
        }
    }
}
