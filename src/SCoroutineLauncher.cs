/*
 * Central coroutine host, registered in Singleton.Instance.CoroutineLauncher on Awake. Two lists
 * track coroutines it runs itself: starting an already tracked enumerator first stops it, and
 * instruction coroutines can be stopped as a group. StartNewTGCoroutine instead gives each
 * enumerator a child GameObject with an SCoroutineController, which calls EndNewCoroutine when its
 * event fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SCoroutineLauncher : MonoBehaviour
{
    /// <summary>
    /// Only the most recently created controller stays referenced here.
    /// </summary>
    public SCoroutineController coroutine_controller;

    List<IEnumerator> list_actuals_corutines = new List<IEnumerator>();
    List<IEnumerator> list_instruction_corutines = new List<IEnumerator>();

    List<GameObject> list_new_corutines = new List<GameObject>();

    public UnityEvent eventito = new UnityEvent();

    void Awake()
    {
        Singleton.Instance.CoroutineLauncher = this;
    }

    void Update()
    {
    }

    /// <summary>
    /// The same enumerator instance is matched; restarting it resumes from where it stopped,
    /// because a C# iterator does not rewind.
    /// </summary>
    public void StartTGCoroutine(IEnumerator _coroutine)
    {
        if (list_actuals_corutines.Contains(_coroutine))
        {
            int index = list_actuals_corutines.IndexOf(_coroutine);

            StopCoroutine(list_actuals_corutines[index]);
            list_actuals_corutines.Remove(_coroutine);
        }

        list_actuals_corutines.Add(_coroutine);
        StartCoroutine(_coroutine);
    }

    public void StopTGCoroutine(IEnumerator _corutine)
    {
        if (list_actuals_corutines.Contains(_corutine))
        {
            StopCoroutine(_corutine);
            list_actuals_corutines.Remove(_corutine);
        }
    }

    public void StartInstructionCoroutine(IEnumerator _coroutine)
    {
        if (list_instruction_corutines.Contains(_coroutine))
        {
            int index = list_instruction_corutines.IndexOf(_coroutine);

            StopCoroutine(list_instruction_corutines[index]);
            list_instruction_corutines.Remove(_coroutine);
        }

        list_instruction_corutines.Add(_coroutine);
        StartCoroutine(_coroutine);
    }

    public void StopInstructionCoroutines()
    {
        foreach(IEnumerator _e in list_instruction_corutines)
        {
            StopCoroutine(_e);
        }

        list_instruction_corutines.Clear();
    }

    public void StartNewTGCoroutine(IEnumerator _enumerator, UnityEvent _evento)
    {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        coroutine_controller = go.AddComponent<SCoroutineController>();
        list_new_corutines.Add(go);

        coroutine_controller.SetCoroutineController(_enumerator, ref _evento);
    }

    /// <summary>
    /// The list entry goes immediately; Destroy takes effect at the end of the frame.
    /// </summary>
    public void EndNewCoroutine(GameObject _go)
    {
        list_new_corutines.Remove(_go);
        Destroy(_go);
    }

    /// <summary>
    /// Waits waitTime seconds of scaled time, then logs.
    /// </summary>
    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Debug.Log("Se acaba la corutinilla");
    }
}
