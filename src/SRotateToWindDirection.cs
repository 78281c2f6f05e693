/*
 * Turns this object every frame toward a wind direction, which comes either from the global wind
 * manager's change event or from the forward axis of a transform passed in through the
 * wind-dependant interface. Start subscribes to the manager only in GLOBAL mode, so a CUSTOM vane
 * relies on SetWindDir calls instead. Nothing rotates unless the serialized activate flag is set.
 */
using UnityEngine;
using UnityEngine.Events;
 
public class SRotateToWindDirection : MonoBehaviour, IWindDependant {
  // Script for the boat vane to rotate to wind direction
  public enum WINDSOURCE {
    GLOBAL,
    CUSTOM
  }

  [SerializeField]
  private float speed = 5f;

  private GameObject go;

  private Transform wind_transform;
  private Vector3 wind_dir;

  private SWindManager wind_manager;

  [SerializeField]
  private bool activate = false;
  private SWindReceiver wind_receiver;
  public WINDSOURCE wind_source;

  public UnityEvent OnWindReceivedEvent;
  public UnityEvent OnWindLostEvent;

  private void Start() {
    if(wind_source == WINDSOURCE.GLOBAL) {
      wind_manager = Singleton.Instance.WindManager;

      wind_manager.OnWindChange.AddListener(GetWindDirection);
    }

    go = this.gameObject;
  }

  private void Update() {
    if(activate) {
      LookAtWindDir();
    }
  }

  private void LookAtWindDir() {
    if(go == null) {
      Debug.LogError("No Vane attached to SBoatNavigation");
      return;
    }

    // In CUSTOM mode the flattened forward of the given transform replaces wind_dir on every
    // frame, so the vane stays horizontal.
    if(wind_source == WINDSOURCE.CUSTOM && wind_transform != null) {
      wind_dir = wind_transform.forward;
      wind_dir.y = 0;
    }

    // RotateTowards turns by at most Time.deltaTime * speed radians and keeps the length
    // unchanged; at speed 5 and 60 fps that is about 0.083 radians per frame.
    Vector3 new_dir = Vector3.RotateTowards(go.transform.forward, wind_dir, Time.deltaTime * speed, 0f);
    go.transform.rotation = Quaternion.LookRotation(new_dir);
  }

  private void GetWindDirection() {
    if(wind_source == WINDSOURCE.GLOBAL) {
      wind_dir = wind_manager.GetWindDir();
    }
  }

  public void SetWindDir(Vector3 _dir) {
    wind_dir = _dir;
  }

  // IWindDependent methods

  public void SetWindDir(Transform _wind_transform) {
    wind_transform = _wind_transform;

    if(OnWindReceivedEvent != null) {
      OnWindReceivedEvent.Invoke();
    }
  }

  public void LoseWind() {
    wind_transform = null;

    if(OnWindLostEvent != null) {
      OnWindLostEvent.Invoke();
    }
  }
}
