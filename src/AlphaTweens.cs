/*
 * Fades a CanvasGroup's alpha in one of two ways: a continuous sine blink in Update, or a one-shot
 * linear tween run as a coroutine. AlphaToTarget stops any tween still running, stores the
 * completion callback and starts a new routine. That routine waits the delay, steps alpha by a
 * fixed rate each unscaled frame until it reaches or passes the target, snaps to it and calls the
 * callback. The group is looked up in Awake, so calls made before Awake find it null.
 */
using UnityEngine;
using System.Collections;

public class AlphaTweens : MonoBehaviour
{
    private CanvasGroup group;
    /// <summary>
    /// The running tween is kept here so the next AlphaToTarget or ForceStop can stop it.
    /// </summary>
    private IEnumerator actual_routine;
    /// <summary>
    /// Only one callback is held, so starting a new tween replaces the callback of the one it
    /// interrupts.
    /// </summary>
    private UnityEngine.Events.UnityAction callback;
    public bool blink;
    public float speed = 3f;

    public CanvasGroup canvas_group
    {
        get
        {
            return this.group;
        }
    }
    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
    }
    private void Start()
    {
    }
    private void Update()
    {
        if (group != null)
        {
            if (blink)
            {
                // The sine output in [-1, 1] is shifted and halved into [0, 1], with a period of
                // 2π/speed seconds, about 2.09 s at the default 3, and it ignores Time.timeScale.
                group.alpha = (Mathf.Sin((Time.realtimeSinceStartup) * speed) + 1f) * 0.5f;
            }
        }
    }

    public void FromAlphatoTarget(float _from, float _target, float _duration, float _delay, UnityEngine.Events.UnityAction _callback = null)
    {
        group.alpha = _from;

        AlphaToTarget(_target, _duration, _delay, _callback);
    }

    public void AlphaToTarget(float _target, float _duration, float _delay = 0f, UnityEngine.Events.UnityAction _callback = null)
    {
        if (group == null)
        {
            return;
        }


        if (actual_routine != null)
        {
            StopCoroutine(actual_routine);
        }

        callback = _callback;
        actual_routine = AlphaToTargetRoutine(_target,_duration,_delay);
        StartCoroutine(actual_routine);

    }
    IEnumerator AlphaToTargetRoutine(float _target, float _duration, float _delay)
    {
        // The rate is taken from the alpha at call time, before the delay; for example, from 0.2
        // to 1 over 0.8 s it is 1 per second. A zero duration gives an infinite rate, so the first
        // step overshoots and the next frame snaps to the target.
        float delta = (_target - group.alpha) / _duration;
        yield return new WaitForSeconds(_delay);
        

        while (true)
        {
            // Stops within 0.01 of the target, or once a frame has jumped past it, and snaps to it.
            if (Mathf.Abs(group.alpha - _target)  < 0.01f || (_target - group.alpha) * delta <= 0f)
            {
                group.alpha = _target;
                RoutineFinished();
                break;
            }

            // Unscaled time keeps fades running while the game's time scale is zero.
            group.alpha += delta * Time.unscaledDeltaTime;
            yield return null;
        }
    }
    public void RoutineFinished()
    {
        if (callback != null)
        {
            callback();
        }
    }
    public void ForceValue(float _value)
    {
         group.alpha = _value;
    

    }
    /// <summary>
    /// Stops the tween without running or clearing its callback.
    /// </summary>
    public void ForceStop()
    {
        if (actual_routine != null)
        {
            StopCoroutine(actual_routine);
        }
    }
}
