using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Inventory
{
    /// <summary>
    /// One slot of an ObjectGrid: shows the icon of the object in its InventorySlot, or the empty
    /// sprite when it holds nothing, and reports through OnSelected when the event system selects
    /// it.
    /// </summary>
    public class GridIconButton : Selectable
    {
        [System.Serializable]
        public class SelectedEvent : UnityEvent<Selectable> { }

        /// <summary>
        /// The image of this button, which shows the icon.
        /// </summary>
        protected Image image;

        protected Sprite empty_image;

        private InventorySlot inventory_slot;

        public SelectedEvent OnSelected = new SelectedEvent();

        public InventorySlot InventorySlot
        {
            get
            {
                return inventory_slot;
            }
            set
            {
                inventory_slot = value;
            }
        }

        public Sprite Empty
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

        protected override void Awake()
        {
            base.Awake();
            image = GetComponent<Image>();
        }

        protected override void Start()
        {
            base.Start();
            Refresh();
        }

        public override void OnSelect(BaseEventData _event_data)
        {
            base.OnSelect(_event_data);
            OnSelected.Invoke(this);
        }

        /// <summary>
        /// Shows the icon of the object inside, or the empty sprite.
        /// </summary>
        public virtual void Refresh()
        {
            if (image == null)
            {
                return;
            }

            if (inventory_slot != null && inventory_slot.ObjectInside != null)
            {
                image.sprite = inventory_slot.ObjectInside.object_icon;
            }
            else
            {
                image.sprite = empty_image;
            }
        }

        public void Clear()
        {
            inventory_slot = null;
        }

        /// <summary>
        /// Tints the target graphic with the highlighted colour of this button, or back to its normal
        /// colour.
        /// </summary>
        public void HighLightOnSelected(bool _value)
        {
            if (targetGraphic == null)
            {
                return;
            }

            if (_value)
            {
                targetGraphic.CrossFadeColor(colors.highlightedColor, 0, true, true);
            }
            else
            {
                targetGraphic.CrossFadeColor(colors.normalColor, 0, true, true);
            }
        }
    }
}
