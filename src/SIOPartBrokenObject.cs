/*
 * A collectible part of a broken object. Interaction shows a filled button whose completion adds
 * part number_of_part to broken_object_linked in the inventory and then turns interaction off.
 * Without a linked asset it only logs an error and skips the base interaction.
 */
using UnityEngine;

public class SIOPartBrokenObject : IOBasicObject
{
    [SerializeField]
    private ObjectAsset broken_object_linked;
    [SerializeField]
    private int number_of_part;

    #region GETTERS
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.NORMAL; } }
    #endregion

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        if (broken_object_linked != null)
        {
            Singleton.Instance.UI_Manager.ShowFilledButton(AddBrokenPart, null);
            base.InteractWithPlayer(_character);
        }
        else
        {
            Debug.LogError("Broken object linked is NULL");
        }
    }

    public void AddBrokenPart()
    {
        Singleton.Instance.InventoryManager.AddPartToBrokenObject(broken_object_linked, number_of_part);
        // Turning interaction off and refreshing makes each part collectable once.
        CanInteract = false;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }
}
