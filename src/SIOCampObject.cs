/*
 * A pickable camp object that, on interaction, adds its linked document to the inventory, opens it
 * in the document UI, blocks the character and makes itself the current input receiver. Releasing
 * button B or the keyboard cancel key closes the document and reverses those steps. Assets of any
 * other type only get the base interaction.
 */
using UnityEngine;

public class SIOCampObject : IOBasicObject
{
    public ObjectAsset document_object;

    #region GETTERS
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.PICK; } }
    #endregion

    protected override bool IsHeightDependant { get { return false; } }

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        if (document_object == null)
        {
            Debug.LogError("document objetc linked is null");
        }
        else {

            if (document_object.obj.type_object == TYPE_OBJECT_INVENTORY.DOCUMENTS) {

                Singleton.Instance.InventoryManager.AddObjectToInventory(document_object.obj);

                // Shows the inventory's stored entry, looked up after adding, rather than the
                // asset's own obj.
                Singleton.Instance.UIDocuments.ShowObject(Singleton.Instance.InventoryManager.GetSpecificObject(document_object.obj), true, true);
                // HideDocument's DequeReceiver undoes this, so each open must be followed by a
                // close to keep the receiver queue balanced.
                Singleton.Instance.InputManager.EnqueReceiver(gameObject);
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

                if (document_object.obj.tab_linked != null) {

                    // Only documents with a linked tablature unlock a song and count toward the
                    // song achievement.
                    Singleton.Instance.SongsManager.AddTablatureToUnlock(document_object.obj.tab_linked);
                    SAchievementsManager.Instance.GatherSong();
                }

                BlockInteract();

                Singleton.Instance.SaveManager.Autosave(true);

                AkSoundEngine.PostEvent("EDocumentCamp", Singleton.Instance.CharacterController.gameObject);

                Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("CampDocumentReceived", transform);
            }
        }
        // Runs in every case, including a null asset and a non-document object.
        base.InteractWithPlayer(_character);
    }

    public void OnInputButtonBUp()
    {
        HideDocument();
    }

    void OnInputCancelKeyboardUp()
    {
        HideDocument();
    }

    private void HideDocument()
    {
        Singleton.Instance.UIDocuments.Hide();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.InputManager.DequeReceiver();
    }
}
