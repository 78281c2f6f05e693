/*
 * Shows the name and description of the inventory object the player picks, and passes equip and
 * quick-slot requests for it on to the equipment inventory. Awake registers the component with the
 * inventory menu and finds the child buttons manager. SetSelectedObject stores the object,
 * refreshes both texts and raises OnObjectSelected. EquippSelected and SetQuick then act on the
 * stored object. With nothing selected they do nothing, because IsEquippable returns false for
 * null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Inventory
{
    public class ObjectDisplay : MonoBehaviour
    {
        ObjectInventory selected_object;
        public ObjectInventory SelectedObject
        {
            get
            {
                return selected_object;
            }
        }

        public Text text_name;
        public Text text_description;
        Sprite default_frame;
        Sprite empty_image;
        public Sprite EmptyImage
        {
            get
            {
                return empty_image;
            }
            set
            {
                empty_image = value;
            }
        }

        public UnityEvent OnObjectSelected;
        public UnityEvent OnQuickSelected;

        private DisplayButtonsManager buttons_manager;
        public DisplayButtonsManager ButtonsManager
        {
            get
            {
                return buttons_manager;
            }
        }
        void Awake()
        {
            Singleton.Instance.InventoryMenu.ObjectDisplay = this;
            // New events are created here, so listeners must be added after Awake; any listeners
            // attached to these fields before this point are lost.
            OnObjectSelected = new UnityEvent();
            OnQuickSelected = new UnityEvent();
            EmptyImage = Singleton.Instance.UI_Manager.empty;
            buttons_manager = GetComponentInChildren<DisplayButtonsManager>();
        }
        void Start()
        {

        }

        void Update()
        {

        }

        public void SetSelectedObject(ObjectInventory _obj)
        {
            selected_object = _obj;
            SetUIAsSelectedObject();
            if (OnObjectSelected != null)
            {
                OnObjectSelected.Invoke();
            }
        }
        public void Clear()
        {
            text_description.text = string.Empty;
            text_name.text = string.Empty;
        }


        void SetUIAsSelectedObject()
        {
            STextListenerLocalizator localization_component = text_description.GetComponent<STextListenerLocalizator>();
            localization_component.Type = "objects_description";
            // The localization key is the object name plus a suffix, so an object named lamp is
            // looked up as lamp_desc under the objects_description type.
            localization_component.Key = selected_object.name_object + "_desc";
            localization_component.RefreshLanguage();

            if (selected_object.is_broken_object == true)
            {
                // The += adds to the description text instead of replacing it; with 1 of 3 parts
                // collected, the added text reads Parts collected 1 of 3 parts.
                text_description.text += "Parts collected " + selected_object.GetPartsCollected() + " of " + selected_object.total_parts + " parts";
            }



            // The name label shows name_object as it is, without going through the localization
            // component.
            text_name.text = selected_object.name_object;
        }

        public void EquippSelected()
        {
            if(InventoryEquipment.IsEquippable(selected_object)==true)
            {
                Singleton.Instance.InventoryManager.Inventory_Equipment.EquippObject(selected_object);
                Singleton.Instance.UI_Object_Equipped.ShowObjectEquipped();
            }
        }

        public void OnInputSelection()
        {

        }


        public void SetQuick(DIRECTIONS _dir)
        {
            // When the selection is null or its linked object has no IEquippable component, no
            // slot is assigned and OnQuickSelected is not raised.
            if (InventoryEquipment.IsEquippable(selected_object) == true)
            {
                Singleton.Instance.InventoryManager.Inventory_Equipment.SetQuickObject(_dir, selected_object);
                if (OnQuickSelected != null)
                {
                    OnQuickSelected.Invoke();
                }
            }
        }

    }
}
