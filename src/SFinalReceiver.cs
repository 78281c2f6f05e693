/*
 * Turns ray contact into UnityEvents while tracking the distinct emitters that currently hit this
 * receiver.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SFinalReceiver : MonoBehaviour, SIRayReceiver
{
  private List<SIRayEmitter> list_emitters_affected = new List<SIRayEmitter>();

  public UnityEvent OnReceivedLaserEvent = new UnityEvent();
	public UnityEvent OnLostLaserEvent = new UnityEvent();

  /// <summary>
  /// The received event fires whenever exactly one emitter is listed after the call, so a repeated
  /// call from the sole emitter fires it again.
  /// </summary>
  public void ReceiveRay(SIRayEmitter _emitter, Vector3 _dir, Vector3 _col_point) {
    if (!list_emitters_affected.Contains(_emitter)) {
      list_emitters_affected.Add(_emitter);
    }

    if (list_emitters_affected.Count == 1) {
      LogicEnergyReceived();
    }
  }

  /// <summary>
  /// The lost event fires whenever the list is empty after the call, even if this emitter was never
  /// listed.
  /// </summary>
  public void LostRay(SIRayEmitter _emitter) {
    if (list_emitters_affected.Contains(_emitter)) {
      list_emitters_affected.Remove(_emitter);
    }

    if (list_emitters_affected.Count == 0) {
      LogicEnergyLost();
    }
  }

  public void LogicEnergyReceived() {
    OnReceivedLaserEvent.Invoke();
  }

  public void LogicEnergyLost() {
    OnLostLaserEvent.Invoke();
  }

  public void SetActive(bool _value) {

  }
}
