// Stand-in for UnityEngine.UI.Selectable: a UI part that the EventSystem can select. Keeps
// interactable, navigation, colours and target graphic. FindSelectableOn* follows explicit navigation,
// or else FindSelectable in that direction: among the enabled interactable Selectables, the one that
// lies most nearly and most closely that way (the dot product over the squared distance, measured
// between the objects' positions).
// No colour transitions are played.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler
    {
        static readonly List<Selectable> enabled_selectables = new List<Selectable>();

        Navigation navigation_value = Navigation.defaultNavigation;
        ColorBlock colors_value = ColorBlock.Default();
        bool interactable_value = true;
        Graphic target_graphic;

        static Selectable()
        {
            Host.Resetting += () => enabled_selectables.Clear();
        }

        public Navigation navigation
        {
            get { return navigation_value; }
            set { navigation_value = value; }
        }

        public ColorBlock colors
        {
            get { return colors_value; }
            set { colors_value = value; }
        }

        public bool interactable
        {
            get { return interactable_value; }
            set { interactable_value = value; }
        }

        public Graphic targetGraphic
        {
            get { return target_graphic; }
            set { target_graphic = value; }
        }

        protected override void Awake()
        {
            if ((object)target_graphic == null) target_graphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            if (!enabled_selectables.Contains(this)) enabled_selectables.Add(this);
        }

        protected override void OnDisable()
        {
            enabled_selectables.Remove(this);
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if ((object)system == null || system.selecting) return;
            system.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData _eventData)
        {
        }

        public Selectable FindSelectableOnUp() { return Find(navigation_value.selectOnUp, Navigation.Mode.Vertical, Vector3.up); }

        public Selectable FindSelectableOnDown() { return Find(navigation_value.selectOnDown, Navigation.Mode.Vertical, Vector3.down); }

        public Selectable FindSelectableOnLeft() { return Find(navigation_value.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); }

        public Selectable FindSelectableOnRight() { return Find(navigation_value.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); }

        public Selectable FindSelectable(Vector3 _dir)
        {
            Vector3 dir = _dir.normalized;
            Vector3 from = transform.position;
            Selectable best = null;
            float best_score = 0f;
            foreach (Selectable s in enabled_selectables)
            {
                if (s == this || s == null || !s.isActiveAndEnabled) continue;
                if (!s.IsInteractable() || s.navigation_value.mode == Navigation.Mode.None) continue;
                Vector3 to = s.transform.position - from;
                float dot = Vector3.Dot(dir, to);
                if (dot <= 0f) continue;
                float score = dot / to.sqrMagnitude;
                if (score > best_score)
                {
                    best_score = score;
                    best = s;
                }
            }
            return best;
        }

        // ---- engine side ----

        internal bool IsInteractable() { return interactable_value; }

        // What the EventSystem calls on the object it leaves, what the input module's submit does, and
        // what a pointer press does before the click (it selects, as Unity's Selectable does).
        internal virtual void Deselected() { }

        internal virtual void Submitted() { }

        internal void PointerDown()
        {
            if (!IsInteractable() || navigation_value.mode == Navigation.Mode.None) return;
            EventSystem system = EventSystem.current;
            if ((object)system != null) system.SetSelectedGameObject(gameObject);
        }

        Selectable Find(Selectable _explicit, Navigation.Mode _axis, Vector3 _localDirection)
        {
            if (navigation_value.mode == Navigation.Mode.Explicit) return _explicit;
            if ((navigation_value.mode & _axis) == 0) return null;
            return FindSelectable(transform.rotation * _localDirection);
        }
    }
}
