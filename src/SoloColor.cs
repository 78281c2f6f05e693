/*
 * A serializable color stored as a four-float array in r, g, b, a order.
 */
using UnityEngine;

[System.Serializable]
public class SoloColor {

    [SerializeField]
    public float[] array_values;

    [System.NonSerialized]
    private Color color;

    public SoloColor() {
        // Without stored values, the array starts as four zeros, so SColor then reads as
        // transparent black.
        if (array_values != null) {
            color = new Color(array_values[0], array_values[1], array_values[2], array_values[3]);
        } else {
            array_values = new float[4];
        }
    }

    public SoloColor(Color _color) {
    }

    public Color SColor
    {
        get {
            // An empty array reads as red rather than being indexed.
            if (array_values.Length > 0) {
                return new Color(array_values[0], array_values[1], array_values[2], array_values[3]);
            } else {
                return Color.red;
            }
        }
        set { 
            // An empty array is replaced with four slots before the values are written.
            if (array_values.Length == 0) {
                array_values = new float[4];
            }

            array_values[0] = value.r;
            array_values[1] = value.g;
            array_values[2] = value.b;
            array_values[3] = value.a;
        }
    }

    public void SetColor(Color _color) {
        array_values[0] = _color.r;
        array_values[1] = _color.g;
        array_values[2] = _color.b;
        array_values[3] = _color.a;
    }
}
