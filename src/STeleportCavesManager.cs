/*
 * Shared hub for cave travel: it publishes itself through the Singleton, exposes the events fired
 * on entering a cave and on returning to an island, and remembers the teleport group used.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class STeleportCavesManager : MonoBehaviour
{

  public UnityEvent OnTeleportToCave;
  public UnityEvent OnTeleportToIsland;

  #region PROPERTIES
  public STeleportGroup TeleportUsed{
    get{return teleport_used;}
    // Also records the group's scene as SceneFromIsland; assigning null throws here.
    set
    {
      teleport_used = value;
      SceneFromIsland = teleport_used.gameObject.scene;
    }
  }

  public UnityEngine.SceneManagement.Scene SceneFromIsland
  {
    get;
    set;
  }
  #endregion
  STeleportGroup teleport_used;

  #region UNITY CALLS
  private void Awake()
  {
    Singleton.Instance.TeleportCavesManager = this;
  }
  #endregion
}
