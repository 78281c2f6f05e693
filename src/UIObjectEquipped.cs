/*
 * Flashes the icon of the currently equipped object, then fades it out. Awake registers it with
 * the Singleton and sets up the base screen, and Start caches the equipment inventory and hides
 * the canvas. ShowObjectEquipped activates this object, sets the icon, makes it fully opaque and
 * starts a 2 second fade to zero. The fade's completion clears is_active and deactivates the
 * object, which also stops the LateUpdate calls to UpdatePosition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIObjectEquipped : SUIBaseScreen
{
    public Image icon_equipped;
    InventoryEquipment inventory_equippment;

    Vector2 pos_player;
    bool is_active = false;

    public Vector2 offset_pos = new Vector2(0f, 0f);

    void Awake()
    {
        Singleton.Instance.UI_Object_Equipped = this;
        Initialize();
        ActivateAndDeactivateCanvas();
    }

	void Start ()
    {
        inventory_equippment = Singleton.Instance.InventoryManager.Inventory_Equipment;
        canvas_go.SetActive(false);
	}
    
    void Update()
    {
        
    }

    void LateUpdate()
    {
        // Position updates run only between ShowObjectEquipped and the end of its fade.
        if(is_active == false)
        {
            return;
        }
	    UpdatePosition();
    }

    public void UpdatePosition()
    {
    }

    public void ShowObjectEquipped()
    {
        gameObject.SetActive(true);

        if(icon_equipped != null)
        {
            is_active = true;
            
            // With nothing equipped, the previous sprite stays on the icon.
            if(inventory_equippment.ObjectEquipped != null)
            {
                icon_equipped.sprite = inventory_equippment.ObjectEquipped.object_icon;
            }
            
            UpdatePosition();
            canvas_group.alpha = 1f;

            // Fades from 1 to 0 over 2 s with no delay, then OnObjectObjectDisappear deactivates
            // the object.
            canvas_group.GetComponent<AlphaTweens>().AlphaToTarget(0f, 2f, 0f, OnObjectObjectDisappear);
        }
    }

    public void OnObjectObjectDisappear()
    {
        is_active = false;
        gameObject.SetActive(false);
    }
}
