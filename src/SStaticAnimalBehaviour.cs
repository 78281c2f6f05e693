/*
 * Base for reactions that IOAnimal triggers; by default it only logs the runtime type of this
 * object's first such component.
 */
using UnityEngine;

public class SStaticAnimalBehaviour : MonoBehaviour
{
    public enum ANIMALBEHAVIOUR
    {
        MOVETOPOINT,
        MOUNT,
        NEUTRAL,
        DEFAULT
    }

    public virtual void DoAnimalBehaviour()
    {
        Debug.Log("Doing " + GetComponent<SStaticAnimalBehaviour>().GetType());
    }

   
}
