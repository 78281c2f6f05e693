/*
 * Serializable save record for a box's state, starfall flag, transform and rigidbody, plus a
 * UnityEvent type that carries the box being destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SBaseBoxData : SBaseSaveData
{
  public SBaseBox.BOX_STATE box_state;
  public bool         is_starfall_activated;
  public STransformData    transform_data = new STransformData();
  public SRigidbody     rigidbody_data = new SRigidbody();

  public bool can_be_pulled = true;

}


public class BaseBoxDestroyEvent : UnityEvent<SBaseBox>
{
}
