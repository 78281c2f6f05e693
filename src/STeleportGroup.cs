/*
 * Groups the teleports of one island or cave. On Start it links each teleport to the group, and it
 * can block, unblock or place the player in front of a teleport by ID. STeleportBase writes
 * LastTeleportUsedIndex before a cave loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class STeleportGroup :  MonoBehaviour
{
  public int LastTeleportUsedIndex{get;set;}

  #region FIELDS
  [SerializeField] List<STeleportBase> list_teleport = new List<STeleportBase>();
  #endregion



  #region UNITY CALLS
  void Start()
  {
    for(int i = 0; i < list_teleport.Count; i++)
    {
      list_teleport[i].SetTeleportLinked(this);
    }
  }

  private void Update()
  {

  }
  #endregion

  public void UnBlockTeleportAsID(int _ID)
  {
    SetBlock(_ID, false);
  }

  public void BlockTeleportAsID(int _ID)
  {
    SetBlock(_ID,true);
  }

  private void SetBlock(int _id, bool _block)
  {
    STeleportBase teleport = GetTeleportByID(_id);
    if(teleport != null)
    {
      teleport.IsBlocked = _block;
    }
  }

  public void PlacePlayerInFrontTeleportAsID(int _ID)
  {
    STeleportBase teleport = GetTeleportByID(_ID);
    if(teleport != null)
    {
      teleport.PlacePlayerInFront();
    }
  }

  /// <summary>
  /// Linear search in which the first teleport with the ID wins; an unknown ID yields null, and the
  /// callers then do nothing.
  /// </summary>
  private STeleportBase GetTeleportByID(int _ID)
  {
    for(int i = 0; i < list_teleport.Count; i++)
    {
      if(list_teleport[i].IDTeleport == _ID)
      {
        return list_teleport[i];
      }
    }
    return null;
  }
}
