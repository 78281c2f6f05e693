/*
 * Publishes itself through the Singleton and holds the cave that SCavesLogic last registered.
 */
using UnityEngine;

public class SCavesManager : MonoBehaviour
{
  public SCavesLogic ActualCave{get;set;}

  #region UNITY CALLS
  public void Awake()
  {
    Singleton.Instance.CavesManager = this;
  }
  #endregion
}
