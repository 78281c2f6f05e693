/*
 * An interactable whose trigger entry is ignored and whose interaction defers to the base.
 */
using UnityEngine;

public class IOSeed : IOBasicObject
{
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
    }

    public override void OnTriggerEnter(Collider _object)
    {
    }
}
