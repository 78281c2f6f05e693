/*
 * After the first frame ends, spawns the assigned prefab if no EventSystem exists in the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    public GameObject eventSystem;
    
    IEnumerator Start ()
    {
        yield return new WaitForEndOfFrame();
        if (!FindObjectOfType<EventSystem>())
        {
            Instantiate(eventSystem);
        }
    }
}
