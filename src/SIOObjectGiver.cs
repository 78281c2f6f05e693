using UnityEngine;

public class SIOObjectGiver : IOBasicObject 
{
    [SerializeField] ObjectAsset object_to_give;
	
    /// <summary>
    /// The same object_to_give is added and displayed on every interaction.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
      
		//add object to character inventory
        Singleton.Instance.InventoryManager.AddObjectToInventory(object_to_give.obj);

		//show object received on ui
        Singleton.Instance.UIObjectReceived.Show(true, false, object_to_give);
    }
}
