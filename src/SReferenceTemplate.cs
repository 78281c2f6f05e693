/*
 * Boxes one value in a shared object so every holder sees one field.
 */
using UnityEngine;

public class SReferenceTemplate<T>
{

    public T MyReference;

    public SReferenceTemplate(T _ref)
    {
        MyReference = _ref;
    }
}
