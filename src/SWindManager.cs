/*
 * Holds a global wind direction for other components: it registers itself on the shared singleton
 * in Awake, and each frame a timer advances until, every time_between_wind_change seconds, a new
 * target direction is chosen and OnWindChange fires so listeners can read it through GetWindDir.
 * An initial event is raised at the end of the first frame, so listeners that subscribed in their
 * own Start receive a first direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SWindManager : MonoBehaviour
{
    public UnityEvent OnWindChange;
    private float time_change = 0;
    [SerializeField] private bool clamp_wind_dir;
    [SerializeField] private bool freeze_wind_dir;
    private Vector3 wind_direction = Vector3.forward;
    [SerializeField] private Vector3 target_wind_dir = Vector3.forward;

    [SerializeField] private float time_between_wind_change = 10f;

    [SerializeField] private float max_wind_angle_change = 45f;
    
    private float lerp_wind_change_time = 1;

    private enum WindState
    {
        CALM,
        WINDY,
        HEAVY
    }
    
    # region UNITY FUNCTIONS
    private void Awake()
    {
        Singleton.Instance.WindManager = this;
        // Awake runs before other components' Start, so this ensures listeners always have an
        // event to subscribe to even if none was set in the inspector.
        if (OnWindChange == null)
            OnWindChange = new UnityEvent();
    }

    private void Start()
    {
        StartCoroutine(WaitFrameToSetWind());
        
        WaitFrameToSetWind();
    }

    private void Update()
    {
        WindChangeTimer();
    }

    private IEnumerator WaitFrameToSetWind()
    {
        yield return new WaitForEndOfFrame();

        OnWindChange?.Invoke();
    }
    # endregion

    # region WIND FUNCTIONS

    private void Wind()
    {
    }

    private void LerpWind()
    {
        wind_direction = Vector3.Lerp(wind_direction, target_wind_dir, Time.deltaTime * lerp_wind_change_time);
    }
    
    private void ChangeDirection()
    {
        if (freeze_wind_dir)
            return;
        
        if (clamp_wind_dir)
        {
            SmallWindDirChange();
        }
        else
        {
            target_wind_dir = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        }

        // A zero vector has no direction, so the choice is retried until a nonzero one comes up.
        if (target_wind_dir == Vector3.zero)
            ChangeDirection();
    }

    private void ChangeDirectionBehindPlayer()
    {
        target_wind_dir = Singleton.Instance.BoatManager.transform.forward.normalized;
    }

    private void SmallWindDirChange()
    {
        // The int overload excludes the upper bound, so this is 0 or 1; with 45 the target yaws by
        // +45 or -45 degrees.
        int rand_sign = Random.Range(0, 2);

        float change = max_wind_angle_change;

        if (rand_sign == 0)
        {
            change *= 1;
        }
        else
        {
            change *= -1;
        }
        
        target_wind_dir = Quaternion.Euler(0, change, 0) * target_wind_dir;;
        target_wind_dir.Normalize();
    }

    public Vector3 GetWindDir()
    {
        return target_wind_dir;
    }

    public void WindChangeTimer()
    {
        time_change += Time.deltaTime;

        if (time_change >= time_between_wind_change)
        {
            // Resetting to zero drops any time that overshot the interval.
            time_change = 0;
            ChangeDirection();
            OnWindChange.Invoke();
        }
    }
    # endregion
}
