/*
 * Empty virtual hook that subclasses override to run animal-specific behaviour.
 */
using UnityEngine;

public class SAnimalEvent : MonoBehaviour
{
    public virtual void DoSpecificAnimalLogic()
    {

    }
}
