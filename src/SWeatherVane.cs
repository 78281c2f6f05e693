/*
 * Turns this object toward the wind direction from the wind manager, which is refreshed on each
 * OnWindChange, at up to one radian per second and around its local y axis only. If no wind
 * manager exists at Start, vane stays null and every Update logs an error and returns.
 */
using UnityEngine;

public class SWeatherVane : MonoBehaviour 
{
    GameObject vane;
    Vector3 vane_euler;

    Vector3 wind_dir;

    SWindManager wind_manager;

    // Use this for initialization
    void Start () 
	{
        if (Singleton.Instance.WindManager == null)
        {
            return;
        }
        wind_manager = Singleton.Instance.WindManager;
        wind_manager.OnWindChange.AddListener(GetWindDirection);

            vane = gameObject;
    }

    // Update is called once per frame
    void Update () 
	{
        WeatherVaneMovement();
    }

    void WeatherVaneMovement()
    {
        if (vane == null)
        {
            Debug.LogError("No Vane attached to SBoatNavigation");
            return;
        }
        vane_euler = vane.transform.localEulerAngles;

        // A maxRadiansDelta of Time.deltaTime caps the turn at one radian per second.
        Vector3 new_wind_dir = Vector3.RotateTowards(vane.transform.forward, wind_dir, Time.deltaTime, 0.0f);

        vane.transform.rotation = Quaternion.LookRotation(new_wind_dir);
        // Restoring the earlier local x and z angles keeps the vane level, so only its yaw follows
        // the wind.
        vane.transform.localEulerAngles = new Vector3(vane_euler.x, vane.transform.localEulerAngles.y, vane_euler.z);
    }


    void GetWindDirection ()
    {
        if(wind_manager != null)
        {
            wind_dir = wind_manager.GetWindDir();
        }
    }
}
