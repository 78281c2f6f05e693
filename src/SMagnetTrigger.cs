/*
 * When a collider with an SMagneticBox on its own GameObject enters, this trigger calls the
 * overridable TriggerEnters hook and then raises OnTriggerEnterEvent with that box.
 * SMagnetTriggerEvent is the UnityEvent type that carries the box.
 */
using UnityEngine;
using UnityEngine.Events;

public class SMagnetTriggerEvent : UnityEvent <SMagneticBox>
{

}

public class SMagnetTrigger : MonoBehaviour
{
    public SMagnetTriggerEvent OnTriggerEnterEvent = new SMagnetTriggerEvent ();

    public SMagnetTriggerEvent OnTriggerExitEvent = new SMagnetTriggerEvent ();

    public virtual void TriggerEnters ()
    {

    }

    public virtual void TriggerExits ()
    {

    }

    public virtual void OnTriggerEnter (Collider _object)
    {
        SMagneticBox magnetic_box = _object.GetComponent<SMagneticBox> ();

        if (magnetic_box != null)
        {
            TriggerEnters ();
            if (OnTriggerEnterEvent != null)
            {
                OnTriggerEnterEvent.Invoke (magnetic_box);
            }
        }
    }

    /// <summary>
    /// Turning the collider off and back on makes the physics engine treat objects that already
    /// overlap it as new contacts.
    /// </summary>
    public void Refresh ()
    {
        GetComponent<Collider> ().enabled = false;
        GetComponent<Collider> ().enabled = true;
    }
}
