// Stand-in for UnityEngine.UI.InputField: keeps its text and whether it is being edited. Being
// selected (or ActivateInputField) starts editing; being deselected, or a submit while editing, ends
// it and runs onEndEdit with the text, as Unity does. Its text shows in its text component (the
// serialized m_TextComponent); the host types into it by setting text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        string text_value = "";
        bool focused;
        [SerializeField]
        Text m_TextComponent;
        SubmitEvent on_end_edit = new SubmitEvent();

        public string text
        {
            get { return text_value; }
            set
            {
                text_value = value ?? "";
                if ((object)m_TextComponent != null) m_TextComponent.text = text_value;
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return on_end_edit; }
            set { on_end_edit = value; }
        }

        public Graphic placeholder { get; set; }

        public bool isFocused { get { return focused; } }

        public void ActivateInputField()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            focused = true;
        }

        public override void OnSelect(BaseEventData _eventData)
        {
            base.OnSelect(_eventData);
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            focused = false;
            base.OnDisable();
        }

        internal override void Deselected()
        {
            EndEdit();
        }

        internal override void Submitted()
        {
            if (focused) EndEdit();
            else ActivateInputField();
        }

        void EndEdit()
        {
            if (!focused) return;
            focused = false;
            on_end_edit.Invoke(text_value);
        }
    }
}
