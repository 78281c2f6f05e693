/*
 * Base for inventory display buttons: at play time it wires its own click to OnClick and both
 * selection events of the object display to RefreshOnSelected, which subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisplay : SoloButton
{
    protected override void Awake()
    {
        base.Awake();
        if (Application.isPlaying)
        {
            this.onClick.AddListener(OnClick);
            Singleton.Instance.InventoryMenu.ObjectDisplay.OnObjectSelected.AddListener(RefreshOnSelected);
            Singleton.Instance.InventoryMenu.ObjectDisplay.OnQuickSelected.AddListener(RefreshOnSelected);
        }
    }

    public virtual void RefreshOnSelected()
    {

    }
    public virtual void OnClick()
    {

    }
}
