/*
 * Grows the first child's scale while a Player-tagged collider is inside this trigger and shrinks
 * it back when that collider leaves. Both trigger handlers go through one stored coroutine and
 * stop any running one first, so only one scale animation drives the child at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

public class SButterflyBehaviour : MonoBehaviour
{
    private enum PARTICLESTATE { SCALED = 0, NORMAL = 1}

    IEnumerator my_routine;

    [SerializeField] private GameObject child_go;
    [SerializeField] private float scale_target = 10f;

    private void Start()
    {
        child_go = transform.GetChild(0).gameObject;
    }

    private void OnTriggerEnter(Collider _s)
    {
        if (_s.CompareTag("Player"))
        {
            ScaleRoutine();
        }
    }  
    
    private void OnTriggerExit(Collider _s)
    {
        if (_s.CompareTag("Player"))
        {
            ScaleToInitial();
        }
    }

    void ScaleRoutine()
    {
        if (my_routine != null)
        {
            StopCoroutine(my_routine);
            my_routine = null;
        }

        my_routine = ScaleParticle(scale_target);
        StartCoroutine(my_routine);
    }

    void ScaleToInitial()
    {
        if (my_routine != null)
        {
            StopCoroutine(my_routine);
            my_routine = null;
        }
        my_routine = ScaleParticle(1f,false);
        StartCoroutine(my_routine);
    }

    IEnumerator ScaleParticle(float _s, bool _greater_than = true)
    {
        Vector3 target_scale = Vector3.one * _s;
        while (true)
        {
            // Each frame closes a fixed share of the remaining gap. With deltaTime 0.02 the factor
            // is 0.01, so going from 1 toward 10 the first step reaches 1.09 and later steps get
            // smaller.
            child_go.transform.localScale = Vector3.Lerp(child_go.transform.localScale, target_scale, Time.deltaTime * 0.5f);
            yield return null;

            // The direction flag picks which threshold ends the loop, and the exact target scale
            // is then snapped in before breaking.
            if (child_go.transform.localScale.x >= _s && _greater_than)
            {
                child_go.transform.localScale = target_scale;
                break;
            }else if (child_go.transform.localScale.x <= 1f && !_greater_than)
            {
                child_go.transform.localScale = target_scale;
                break;
            }
        }
    }
}
