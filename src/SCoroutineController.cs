/*
 * Runs one enumerator as a coroutine on its own GameObject and, when the given event fires, stops
 * it and has the launcher remove and destroy this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SCoroutineController : MonoBehaviour
{
    IEnumerator enumerator;

    public void SetCoroutineController(IEnumerator _enumerator, ref UnityEvent _event)
    {
        enumerator = _enumerator;
        StartCoroutine(enumerator);

        if(_event != null)
        {
            _event.AddListener(ListenMethod);
        }
    }

    public void ListenMethod()
    {
        Debug.Log("Corutina detenida");

        if(enumerator != null)
        {
            StopCoroutine(enumerator);
        }
        
        Singleton.Instance.CoroutineLauncher.EndNewCoroutine(gameObject);
    }
}
