/*
 * Eases the BlendAmount of the AmplifyColorEffect on the same GameObject toward a target:
 * SetAmount cancels any blend still running and starts a coroutine that moves the value a little
 * each frame.
 */
using UnityEngine;
using System.Collections;

public class AmplifyColorModifier : MonoBehaviour
{
    private AmplifyColorEffect amplify;
    private IEnumerator actual_rutine;

    private float target_blend;
    public float max_speed_blend = 0.05f;

    private void Start()
    {
        amplify = GetComponent<AmplifyColorEffect>();
    }

    private void Update()
    {
    }

    public void SetAmount(float _amount)
    {
        if (actual_rutine != null)
        {
            StopCoroutine(actual_rutine);
        }
        target_blend = _amount;
        actual_rutine = Blend();
        StartCoroutine(actual_rutine);
    }

    private IEnumerator Blend()
    {
        while (true)
        {
            // Steps are per frame, not per second: going from 0 to 1 at 0.05 takes about 20
            // frames, then the next check sees a gap within 0.01 and snaps and stops.
            if (Mathf.Abs(amplify.BlendAmount - target_blend) <= 0.01)
            {
                amplify.BlendAmount = target_blend;
                break;
            }
            else
            {
                amplify.BlendAmount = Mathf.MoveTowards(amplify.BlendAmount, target_blend, max_speed_blend);
            }
            yield return null;
        }
    }
}
