/*
 * Shows a hold-to-fill button when the player interacts, and acts when it completes. If the player
 * is carrying exactly object_needed, the item is unequipped, the SStaticAnimalBehaviour on this
 * object runs, the UI hides and the base interaction proceeds. Otherwise the player is knocked
 * back, but only once a PlayerInteraction-tagged trigger has entered.
 */
using UnityEngine;

public class IOAnimal : IOBasicObject
{
    public ObjectAsset object_needed;
    [SerializeField]
    float push_strength = 5;
    GameObject other_object; 
    SCharacterManager player_manager;



    public override TYPE_UI_INTERACT TypeInteractUI => TYPE_UI_INTERACT.NORMAL;

    public override void Start()
    {
        player_manager = Singleton.Instance.CharacterManager;
    }
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        Singleton.Instance.UI_Manager.ShowFilledButton(ReceiveInput, null);
    }
    public override void OnTriggerEnter(Collider _object)
    {
        if (!CanInteract)
        {
            return;
        }
        if(_object.tag == "PlayerInteraction")
        {
            other_object = Singleton.Instance.Player;
        }
        EnterRangeWithPlayer();
        base.OnTriggerEnter(_object);
    }
    void ReceiveInput()
    {
        if (player_manager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.CARRY && player_manager.EquipManager.AssetEquipped != null && player_manager.EquipManager.AssetEquipped == object_needed)
        {
            player_manager.UnequipObject();
            GetComponent<SStaticAnimalBehaviour>().DoAnimalBehaviour();
            HideUI();
            base.InteractWithPlayer(Singleton.Instance.CharacterManager);
        }
        else
        if (other_object != null)
        {
            // The impulse points away from where the player faces and upward, both scaled by
            // push_strength; with the default 5 that is 5 backward plus 5 up.
            other_object.GetComponent<Rigidbody>().AddForce(-other_object.transform.forward * push_strength + Vector3.up * push_strength, ForceMode.Impulse);
        }
    }
    void DoAttack()
    {
    }
}
