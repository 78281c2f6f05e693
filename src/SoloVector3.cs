/*
 * A serializable holder for a Vector3 kept as three plain floats. The cached Vector3 is excluded
 * from serialization and is rebuilt from the floats on every read.
 */
using UnityEngine;

[System.Serializable]
public class SoloVector3 {

    float x;
    float y;
    float z;

    [System.NonSerialized]
    Vector3 vec;

    public SoloVector3() {

    }

    public SoloVector3(Vector3 _vec) {
        Vector = _vec;
    }

    public Vector3 Vector {
        get {
            vec.x = x;
            vec.y = y;
            vec.z = z;

            return vec;
        }
        set { 
            vec = value;
            
            x = vec.x;
            y = vec.y;
            z = vec.z;
        }
    }

    /// <summary>
    /// Allows a SoloVector3 to be passed wherever a Vector3 is expected.
    /// </summary>
    public static implicit operator Vector3(SoloVector3 _solo_vector) {
        return _solo_vector.Vector;
    }
}
