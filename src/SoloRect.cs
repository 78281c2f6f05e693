/*
 * A serializable copy of a Rect's position and size, with width and height kept as w and h.
 */
using UnityEngine;

[System.Serializable]
public struct SoloRect {
    public float x;

    public float y;

    public float w;

    public float h;

    public SoloRect(Rect _rect) {
        x = _rect.x;
        y = _rect.y;
        w = _rect.width;
        h = _rect.height;
    }
}
