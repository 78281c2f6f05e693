/*
 * Ladder interactable that reuses IOBasicObject's trigger and prompt handling but shows the
 * enter-place prompt. It fetches a sibling teleport component at start, and interacting with it
 * does nothing itself.
 */
using UnityEngine;

public class SCavesLadder : IOBasicObject
{

    #region private serialized
    STeleportToIsland teleport_island_script;
    #endregion 

    #region IInteractive interface
    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.ENTER_PLACE;
        }
    }
    #endregion 

    #region IOBasicobject implementations

    public override void Start()
    {
        // Fetched before base.Start so the reference exists once base setup has run.
        teleport_island_script = GetComponent<STeleportToIsland>();
        base.Start();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
    }
    #endregion 
}
