/*
 * Listens for love meter changes from the decision manager and plays or stops each listed particle
 * system depending on which side of a threshold the new value falls. Every change stops the
 * coroutines started by the previous change and then starts one coroutine per system, which
 * applies Play or Stop and yields once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SAffectParticlesLoveMeter : MonoBehaviour {

    public List<ParticleSystem> particle_list = new List<ParticleSystem>();

    private float current_love_value;

    public enum BOOLCONDITION {
        GREATER,
        SMALLER
    }

    public BOOLCONDITION bool_condition;

    /// <summary>
    /// A value exactly equal to this threshold leaves every particle system in its current state.
    /// </summary>
    public float bool_threshold = 33f;

    List<System.Collections.IEnumerator> routine_list = new List<System.Collections.IEnumerator>();

    void Start() {

        Singleton.Instance.DecisionManager.OnLoveMeterChange.AddListener(ManageEvent);

    }

    void ManageEvent(float _percentage) {
        current_love_value = _percentage;

        // The old coroutines are stopped before the list is cleared, so only the set for the
        // latest value remains.
        foreach (IEnumerator rutine in routine_list) {
            StopCoroutine(rutine);
        }

        routine_list.Clear();

        DoChanges();
    }

    void DoChanges() {
        for (int i = 0; i < particle_list.Count; i++) {
            System.Collections.IEnumerator rutine = ChangeBool(particle_list[i]);
            if (rutine != null) {
                routine_list.Add(rutine);
                StartCoroutine(rutine);
            }
        }
    }

    IEnumerator ChangeBool(ParticleSystem _particle) {

        switch (bool_condition) {
            case BOOLCONDITION.GREATER:
                if (bool_threshold < current_love_value) {
                    _particle.Play();
                } else if (bool_threshold > current_love_value) {
                    _particle.Stop();
                }
                break;
            case BOOLCONDITION.SMALLER:
                // SMALLER inverts GREATER: with a threshold of 33, a value of 20 plays the
                // particles and a value of 50 stops them.
                if (bool_threshold < current_love_value) {
                    _particle.Stop();
                } else if (bool_threshold > current_love_value) {
                    _particle.Play();
                }
                break;
        }

        yield return null;

    }
}
