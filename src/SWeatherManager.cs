/*
 * Switches between sun, rain and cave weather. The switch changes rain particles, Amplify Color
 * grading on the character and polaroid cameras, the skybox, and the cloud material's _DepthColor.
 * Awake registers this manager on the Singleton. Start moves it to the player on a 0.5-second
 * timer, forces sunny weather, and listens for played songs and finished save loads. Cave weather
 * keeps the last outside weather so SetWeatherAsPreviousCaves can restore it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SWeatherManager : MonoBehaviour
{
    TYPE_WEATHER actual_weather;
    TYPE_WEATHER weather_outside_caves;
    [SerializeField]
    ParticleSystem rain_particles;

    GameObject main_camera;
    GameObject polaroid_camera;

    List<GameObject> list_cameras = new List<GameObject>();

    [SerializeField] 
    Texture preset_rain;
    [SerializeField] 
    Texture preset_sun;
 
	[SerializeField]
	SSong sun_song;
	[SerializeField]
	SSong rain_song;

    [SerializeField]
    Material skybox_rain;
    [SerializeField]
    Material skybox_normal;

    STimer timer_follow_player;
    SCharacterController char_controller;

    void Awake()
    {
        Singleton.Instance.WeatherManager = this;
    }

    // Use this for initialization
    void Start ()
    {
        timer_follow_player = gameObject.AddComponent<STimer>();
        timer_follow_player.StartTimer(0.5f, true, FollowPlayer);
        char_controller = Singleton.Instance.CharacterController;

        main_camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).gameObject;
        list_cameras.Add(main_camera);
        polaroid_camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM).gameObject;
        list_cameras.Add(polaroid_camera);
        // _from_load true applies the sun effects even if actual_weather already equals SUN.
        ChangeToWeather(TYPE_WEATHER.SUN, true);

        Singleton.Instance.SongsManager.OnSongPlayed.AddListener(SongPlayed);
        // After a save load the weather returns to sun; the change is skipped if it is already
        // sun.
        Singleton.Instance.SaveManager.OnLoadFinished.AddListener(RefreshWeather);
    }

    void RefreshWeather()
    {
        ChangeToWeather (TYPE_WEATHER.SUN);
    }

    public void SongPlayed(SSong _song_played)
    {
        // Songs are matched by name; any other song leaves the weather unchanged.
        if (string.Equals(_song_played.name_song, rain_song.name_song))
        {
            ChangeToWeather(TYPE_WEATHER.RAIN);
        }
        else if (string.Equals(_song_played.name_song, sun_song.name_song))
        {
            ChangeToWeather(TYPE_WEATHER.SUN);
        }
    }

	void FollowPlayer()
	{
		transform.position = char_controller.transform.position;
    }


    public void Update()
    {
    }

    public void SetWeatherAsCaves()
    {
        ChangeToWeather(TYPE_WEATHER.CAVES);
    }

    public void SetWeatherAsPreviousCaves()
    {
        ChangeToWeather(weather_outside_caves);
    }
    #region [WEATHER]

    IEnumerator rutine_clouds_intensity;

    [SerializeField] 
    float delta_clouds = 0.1f;
    public void ChangeToWeather(TYPE_WEATHER _type_weather, bool _from_load = false)
    {
        // Repeating the current weather does nothing unless the call comes from load.
        if (!_from_load && actual_weather ==_type_weather)
        {
            return;
        }

		actual_weather = _type_weather;

        // Caves never overwrite the remembered weather. For example, RAIN then CAVES then
        // SetWeatherAsPreviousCaves returns to RAIN.
        if (_type_weather != TYPE_WEATHER.CAVES)
            weather_outside_caves = actual_weather;

        if (actual_weather == TYPE_WEATHER.RAIN)
        {
            rain_particles.Play(true);
            for (int i = 0; i < list_cameras.Count; i++)
            {
                // Each camera blends to the rain grading preset over one second.
                list_cameras[i].GetComponent<AmplifyColorEffect>().BlendTo(preset_rain, 1f);
            }
            RenderSettings.skybox = skybox_rain;

            // Stopping the earlier cloud routine keeps two routines from pushing the same material
            // value in opposite directions.
            if (rutine_clouds_intensity != null)
            {
                StopCoroutine(rutine_clouds_intensity);
            }
            rutine_clouds_intensity = LerpCloudsToValue(3.1f);
            StartCoroutine(rutine_clouds_intensity);

		}
		else if (_type_weather == TYPE_WEATHER.SUN)
        {
            rain_particles.Stop(true);
            for (int i = 0; i < list_cameras.Count; i++)
            {
                list_cameras[i].GetComponent<AmplifyColorEffect>().BlendTo(preset_sun, 1f);
            }
            RenderSettings.skybox = skybox_normal;

            if (rutine_clouds_intensity != null)
            {
                StopCoroutine(rutine_clouds_intensity);
            }
            rutine_clouds_intensity = LerpCloudsToValue(0f);
            StartCoroutine(rutine_clouds_intensity);

        }
        else if (_type_weather == TYPE_WEATHER.CAVES)
        {
            // Caves only stop the rain; grading, skybox and clouds stay as they were.
            rain_particles.Stop(true);
        }

    }

    IEnumerator LerpCloudsToValue(float _target)
    {
        RaymarchedClouds clouds_script = main_camera.GetComponent<RaymarchedClouds>();

        // When the main camera has no enabled RaymarchedClouds, the routine just ends after one
        // frame.
        if (clouds_script != null && clouds_script.enabled)
        {
            while (true)
            {
                yield return null;
                // Moves _DepthColor by at most delta_clouds per frame. With the default 0.1, going
                // from 0 to 3.1 takes about thirty frames.
                clouds_script.materialUsed.SetFloat("_DepthColor", Mathf.MoveTowards(clouds_script.materialUsed.GetFloat("_DepthColor"), _target, delta_clouds));

                // Stops once the value is within 0.1 of the target.
                if (Mathf.Abs(clouds_script.materialUsed.GetFloat("_DepthColor") - _target) < 0.1f)
                {
                    break;
                }
            }
        }
        yield return null;
    }

    #endregion
}
