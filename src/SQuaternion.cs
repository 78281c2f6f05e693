/*
 * A serializable holder for a Quaternion stored as four plain floats. The Unity quaternion is
 * excluded from serialization and is rebuilt from the floats on every read.
 */
using UnityEngine;

[System.Serializable]
public class SQuaternion {

    float x;
    float y;
    float z;
    float w;

    [System.NonSerialized]
    Quaternion quat;

    public SQuaternion() {
    
    }

    public SQuaternion(Quaternion _quat) {
        Quaternion = _quat;
    }

    public Quaternion Quaternion {
        get {
            quat.x = x;
            quat.y = y;
            quat.z = z;
            quat.w = w;

            return quat;
        }
        set { 
            quat = value;

            x = quat.x;
            y = quat.y;
            z = quat.z;
            w = quat.w;
        }
    }

    /// <summary>
    /// Lets an SQuaternion be used wherever a Quaternion is expected.
    /// </summary>
    public static implicit operator Quaternion(SQuaternion _quat) {
        return _quat.Quaternion;
    }
}
