/*
 * SetAsRigidbody captures a Rigidbody's kinematic, gravity and constraint settings, and
 * SetRigidbodyAsData writes them back onto any Rigidbody.
 */
using UnityEngine;

[System.Serializable]
public class SRigidbody {

    public bool is_kinematic;

    public bool use_gravity;

    public RigidbodyConstraints constrains;

    public void SetAsRigidbody(Rigidbody _rigidbody) {
        is_kinematic = _rigidbody.isKinematic;
        use_gravity = _rigidbody.useGravity;
        constrains = _rigidbody.constraints;
    }

    public void SetRigidbodyAsData(Rigidbody _rigidbody) {
        _rigidbody.isKinematic = is_kinematic;
        _rigidbody.useGravity = use_gravity;
        _rigidbody.constraints = constrains;
    }
}
