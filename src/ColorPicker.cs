/*
 * Holds one inspector-editable Color on a scene object and has no behaviour of its own.
 */
using UnityEngine;
public class ColorPicker : MonoBehaviour
{
    public Color color;
}
