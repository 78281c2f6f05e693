/*
 * Lets the player pick up a carriable object and equip its asset, then removes the object from the
 * world. Interaction is blocked from the start while the pull manager reports its together mode. A
 * pickup runs only when the character has nothing equipped, no box animation is playing, and the
 * object's box is on the player's current island. The pickup then runs the base interaction, the
 * OnPreEquip listeners, the equip, the OnPostEquip listeners, blocks further interaction, records
 * the taken box, destroys the object and refreshes world interaction.
 */
using UnityEngine;
using UnityEngine.Events;

public class IOCarriableObject : IOBasicObject
{
    #region properties
    public ObjectAsset AssetObj
    {
        get
        {
            return asset_obj;
        }
    }

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
			return TYPE_UI_INTERACT.PICK;
        }
    }
    #endregion
    #region exposed vars
    [SerializeField]
    protected ObjectAsset asset_obj;
	#endregion

	public UnityEvent OnPreEquip = new UnityEvent();
	public UnityEvent OnPostEquip = new UnityEvent();
	#region public methods
	public override void Start()
    {
        base.Start();
        // Checked once at start, so an object created while together mode is active stays blocked
        // until something unblocks it.
        if (Singleton.Instance.PullManager.GetTogetherActive)
            BlockInteract();
    }

    public override void EnterRangeWithPlayer()
    {
        base.EnterRangeWithPlayer();

    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
		if (_character.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.NONE) {
			if (!Singleton.Instance.PullManager.BoxIsBlobing)
			{
				if (root_transform != null)
				{
					SBaseBox b = root_transform.GetComponent<SBaseBox>();
					if (b != null)
					{
						// A box with no island parent is always accepted. Otherwise it must belong
						// to the island the character is standing on.
						if (b.MyIslandLogicParent != null && Singleton.Instance.CharacterManager.CurrentIsland != b.MyIslandLogicParent.transform)
						{
							Debug.Log("Box is in different island , return");
							return;
						}
					}
				}
				base.InteractWithPlayer(_character);
				PreEquip ();
				// This is tested after the OnPreEquip listeners have run, so the equip only
				// happens if they left the character with nothing equipped.
				if (!_character.EquipManager.HasObjectEquipped)
				{
					// Records where the object stood before DestroyObject removes it.
					_character.EquipManager.SetObjectDestroyedInfo(this.transform.position, this.transform.rotation);
					_character.EquipObject(asset_obj);

				}
				PostEquip ();
                BlockInteract();
				// Recorded from the root, or from this object when no root is set (as DestroyObject does).
				_character.EquipManager.SetDataBoxTaken(root_transform != null ? root_transform.gameObject : gameObject);

				DestroyObject();
				_character.WorldInteraction.ForceRefresh(true);
			}
			else
			{
				Debug.Log("Pull manager is doing animation - I can't take box then");
			}
		}
	}

	public override void OnTriggerEnter(Collider _object){
			// Ignores range entry while the equip manager refuses pickups, so no pick prompt is
			// set up then.
			if (Singleton.Instance.CharacterManager.EquipManager.CanPickObjects) {
				base.OnTriggerEnter (_object);
			}
	}
	#endregion

	public virtual void PreEquip(){
		if (OnPreEquip != null)
			OnPreEquip.Invoke ();
	}
	public virtual void PostEquip(){
		if (OnPostEquip != null)
			OnPostEquip.Invoke ();
	}
}
