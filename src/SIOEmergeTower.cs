/*
 * An interactable whose interaction only runs the base IOBasicObject behaviour.
 */
using UnityEngine;

public class SIOEmergeTower : IOBasicObject
{

    public override void InteractWithPlayer(SCharacterManager _character)
    {

        base.InteractWithPlayer(_character);
    }

}
