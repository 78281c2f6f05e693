// Stand-in for UnityEngine.EventSystems.EventSystem: tracks the selected object and tells the handlers
// of the objects it leaves and enters (Selectable, ISelectHandler), as Unity's does. `current` is the
// first enabled EventSystem.
//
// Host-facing members (not Unity's), what the standalone input module would do:
//   public static bool EventSystem.Click(GameObject _target)
//     A pointer click on _target. It reaches only an active object under an enabled Canvas (the
//     nearest one above it) whose GameObject has an enabled GraphicRaycaster. The pointer enters it
//     (IPointerExitHandler on the objects it leaves, IPointerEnterHandler on those it enters, each up
//     the hierarchy); the press clears the selection unless the object under it (or above) is the
//     selected one, and a Selectable on or above it that is interactable and navigable selects itself;
//     then IPointerClickHandler runs on the first object up the hierarchy that has one (Button.onClick,
//     Toggle flip, the game's handlers), provided the press landed on that same object.
//   public static bool EventSystem.Submit()
//     The submit key (Return / A) on the selected object: Button.onClick, Toggle flip, InputField
//     editing starts or ends. False when nothing active is selected.
//   public static bool EventSystem.Move(MoveDirection _direction)
//     A navigation move from the selected Selectable to its FindSelectableOnUp/Down/Left/Right.
//     False when nothing active is selected.
// Handlers run only on active objects and enabled components; an exception in one is logged.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        GameObject selected_object;
        GameObject hovered_object;
        internal bool selecting;

        static EventSystem()
        {
            Host.Resetting += () => systems.Clear();
        }

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return selected_object; } }

        public void SetSelectedGameObject(GameObject _selected)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + _selected + "while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (_selected == selected_object) return;
                GameObject old = selected_object;
                BaseEventData data = new BaseEventData(this);
                foreach (Selectable s in Handlers<Selectable>(old)) Run(s, () => s.Deselected());
                selected_object = _selected;
                foreach (ISelectHandler h in Handlers<ISelectHandler>(_selected)) Run(h, () => h.OnSelect(data));
            }
            finally
            {
                selecting = false;
            }
        }

        protected override void OnEnable()
        {
            if (!systems.Contains(this)) systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
        }

        // ---------------- host API ----------------

        public static bool Click(GameObject _target)
        {
            EventSystem system = current;
            if ((object)system == null || _target == null || !_target.activeInHierarchy || !Reachable(_target)) return false;
            PointerEventData data = new PointerEventData(system);
            system.Hover(_target, data);

            GameObject select_handler = FirstWith<ISelectHandler>(_target);
            if (select_handler != system.selected_object) system.SetSelectedGameObject(null);
            GameObject pressed = FirstWith<Selectable>(_target);
            foreach (Selectable s in Handlers<Selectable>(pressed)) Run(s, () => s.PointerDown());

            GameObject click_handler = FirstWith<IPointerClickHandler>(_target);
            if ((object)pressed == null) pressed = click_handler;
            if ((object)click_handler == null || pressed != click_handler) return true;
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(click_handler)) Run(h, () => h.OnPointerClick(data));
            return true;
        }

        public static bool Submit()
        {
            GameObject go = ActiveSelection();
            if ((object)go == null) return false;
            foreach (Selectable s in Handlers<Selectable>(go)) Run(s, () => s.Submitted());
            return true;
        }

        public static bool Move(MoveDirection _direction)
        {
            GameObject go = ActiveSelection();
            if ((object)go == null) return false;
            foreach (Selectable s in Handlers<Selectable>(go))
            {
                Selectable target = null;
                switch (_direction)
                {
                    case MoveDirection.Up: target = s.FindSelectableOnUp(); break;
                    case MoveDirection.Down: target = s.FindSelectableOnDown(); break;
                    case MoveDirection.Left: target = s.FindSelectableOnLeft(); break;
                    case MoveDirection.Right: target = s.FindSelectableOnRight(); break;
                }
                if (target != null && target.isActiveAndEnabled) current.SetSelectedGameObject(target.gameObject);
                break;
            }
            return true;
        }

        // ---------------- engine side ----------------

        static GameObject ActiveSelection()
        {
            EventSystem system = current;
            if ((object)system == null) return null;
            GameObject go = system.selected_object;
            return go != null && go.activeInHierarchy ? go : null;
        }

        // The nearest enabled Canvas above the object must have an enabled GraphicRaycaster beside it.
        static bool Reachable(GameObject _target)
        {
            foreach (Canvas canvas in _target.GetComponentsInParent<Canvas>())
            {
                if (!canvas.isActiveAndEnabled) continue;
                GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster>();
                return raycaster != null && raycaster.isActiveAndEnabled;
            }
            return false;
        }

        void Hover(GameObject _target, PointerEventData _data)
        {
            List<GameObject> old_chain = Chain(hovered_object);
            List<GameObject> new_chain = Chain(_target);
            foreach (GameObject go in old_chain)
                if (!new_chain.Contains(go))
                    foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(go)) Run(h, () => h.OnPointerExit(_data));
            hovered_object = _target;
            foreach (GameObject go in new_chain)
                if (!old_chain.Contains(go))
                    foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(go)) Run(h, () => h.OnPointerEnter(_data));
        }

        static List<GameObject> Chain(GameObject _go)
        {
            List<GameObject> list = new List<GameObject>();
            if (_go == null) return list;
            for (Transform t = _go.transform; (object)t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        // The first object, from _go up the hierarchy, that has an enabled handler of the kind.
        static GameObject FirstWith<T>(GameObject _go)
        {
            foreach (GameObject go in Chain(_go))
                if (Handlers<T>(go).Count > 0) return go;
            return null;
        }

        // The enabled components of an active object that handle T, in order.
        static List<T> Handlers<T>(GameObject _go)
        {
            List<T> list = new List<T>();
            if (_go == null || !_go.activeInHierarchy) return list;
            foreach (Component c in _go.GetComponents<Component>())
            {
                if (!(c is T)) continue;
                Behaviour b = c as Behaviour;
                if ((object)b != null && !b.isActiveAndEnabled) continue;
                list.Add((T)(object)c);
            }
            return list;
        }

        static void Run(object _handler, Action _call)
        {
            try
            {
                _call();
            }
            catch (Exception e)
            {
                Host.ReportException(e, _handler as Object);
            }
        }
    }
}
