/*
 * Listens for love meter changes from the decision manager and turns each listed GameObject on or
 * off depending on which side of a threshold the new value falls. Every change stops the
 * coroutines started by the previous change and then starts one short coroutine per object, which
 * sets its active state and yields once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SAffectGameObjectsLoveMeter : MonoBehaviour {

    public List<GameObject> gameobject_list = new List<GameObject>();

    private float current_love_value;

    public enum BOOLCONDITION {
        GREATER,
        SMALLER
    }

    public BOOLCONDITION bool_condition;

    /// <summary>
    /// The received value is compared against this, and a value exactly equal to it leaves every
    /// object as it is.
    /// </summary>
    public float bool_threshold = 33f;

    List<System.Collections.IEnumerator> routine_list = new List<System.Collections.IEnumerator>();

    void Start() {

        Singleton.Instance.DecisionManager.OnLoveMeterChange.AddListener(ManageEvent);
    
    }
	
	// Update is called once per frame
    void Update() {
	
	}

    void ManageEvent(float _percentage) {
        current_love_value = _percentage;

        // Coroutines from the earlier change are stopped before the list is cleared, so none of
        // them can still be running when the new set starts.
        foreach (IEnumerator rutine in routine_list) {
            StopCoroutine(rutine);
        }

        routine_list.Clear();

        DoChanges();
    }

    void DoChanges() {
        for (int i = 0; i < gameobject_list.Count; i++) {
            System.Collections.IEnumerator rutine = ChangeBool(gameobject_list[i]);
            if (rutine != null) {
                routine_list.Add(rutine);
                StartCoroutine(rutine);
            }
        }
    }

    IEnumerator ChangeBool(GameObject _go) {

        switch (bool_condition) { 
            case BOOLCONDITION.GREATER:
                // With GREATER and a threshold of 33, a value of 50 activates the object and a
                // value of 20 deactivates it.
                if (bool_threshold < current_love_value) {
                    _go.SetActive(true);
                } else if (bool_threshold > current_love_value) {
                    _go.SetActive(false);
                }
                break;
            case BOOLCONDITION.SMALLER:
                if (bool_threshold < current_love_value) {
                    _go.SetActive(false);
                } else if (bool_threshold > current_love_value) {
                    _go.SetActive(true);
                }
                break;
        }

        yield return null;

    }
}
