/*
 * Switches the scene between an open-sea setup and the enclosed cave or lighthouse setups, and
 * records which one is active. ChangeToEnviro toggles the water plane, the island light and the
 * boat. It also sets clear flags, clouds and fog on both the main and polaroid cameras, and
 * notifies the speech bubble, weather and audio singletons. Both camera references are fetched
 * from the camera manager in Start, so ChangeToEnviro has to run after Start. Returning to the sea
 * also starts a coroutine that turns the color-grading volumes back on a few frames later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SEnviromentChanges : MonoBehaviour
{


    /// <summary>
    /// Holds the enum's default value until the first ChangeToEnviro call.
    /// </summary>
    TYPE_ENVIRO actual_enviro;


    //The objects we will disable or activate when going to a different enviro;
    [SerializeField]
    private GameObject water_plane;
    /// <summary>
    /// Although serialized, this is replaced in Start by the camera manager's character camera.
    /// </summary>
    [SerializeField]
    private Camera main_cam;
    private Camera polaroid_cam;
    [SerializeField]
    private Light main_light_islands;


    /// <summary>
    /// Kept so that a later switch to the sea can stop a blending coroutine that is still running
    /// before it starts a new one.
    /// </summary>
    IEnumerator rutine_control_blending = null;



    public TYPE_ENVIRO ActualEnviro
    {
        get
        {
            return actual_enviro;
        }
    }


    public void Awake()
    {

        Singleton.Instance.EnviroChanges = this;
                
    }

    public void Start()
    {
        // Awake runs before any Start, so the camera manager has already found its cameras here.
        polaroid_cam = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM);
        main_cam = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM);


    }


    public void Update()
    {
        if (Singleton.Instance.GodModeManager.IsGodMode)
        {
        }
    }



    /// <summary>
    /// Use this function to change the setup of the enviros of the game : fog,fx,weather
    /// </summary>
    /// <param name="_type_enviro"></param>
    public void ChangeToEnviro(TYPE_ENVIRO _type_enviro)
    {
        switch (_type_enviro)
        {

            case TYPE_ENVIRO.SURFACE_SEA:

                water_plane.SetActive(true);
                main_light_islands.gameObject.SetActive(true);
                Singleton.Instance.BoatManager.GetBoatGO().SetActive(true);
                main_cam.clearFlags = CameraClearFlags.Skybox;
                // Clouds follow the graphics option, while fog is always turned on for the sea.
                main_cam.GetComponent<RaymarchedClouds>().enabled = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.CloudsBool;
                main_cam.GetComponent<StylizedFog>().enabled = true;

                polaroid_cam.clearFlags = CameraClearFlags.Skybox;
                polaroid_cam.GetComponent<RaymarchedClouds>().enabled = Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.CloudsBool;
                polaroid_cam.GetComponent<StylizedFog>().enabled = true;

                AmplifyColorEffect main_amplifyCamEfect = main_cam.GetComponent<AmplifyColorEffect>();
                // Volumes stay off here; ControlBlendingAmplifyColor turns them back on.
                main_amplifyCamEfect.UseVolumes = false;
                if (rutine_control_blending != null){
                    StopCoroutine(rutine_control_blending);
                }

                rutine_control_blending=ControlBlendingAmplifyColor();
                StartCoroutine(rutine_control_blending);

                Singleton.Instance.SpeechBubbleManager.Show();
                Singleton.Instance.SpeechBubbleManager.ShowAllHiddenSpeechBubbles();

                // The island sound is sent only when there is a current island and it has an
                // SIslandLogic.
                if (Singleton.Instance.CharacterManager.CurrentIsland != null && Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<SIslandLogic>() != null)
                {
                    Singleton.Instance.AudioManager.SendIslandSoundEvent(Singleton.Instance.CharacterManager.CurrentIsland);
                }

                break;
            case TYPE_ENVIRO.CAVES:


                water_plane.SetActive(false);
                main_light_islands.gameObject.SetActive(false);
                Singleton.Instance.BoatManager.GetBoatGO().SetActive(false);
                main_cam.clearFlags = CameraClearFlags.SolidColor;
                main_cam.GetComponent<RaymarchedClouds>().enabled = false;
                main_cam.GetComponent<StylizedFog>().enabled = false;

                polaroid_cam.clearFlags = CameraClearFlags.SolidColor;
                polaroid_cam.GetComponent<RaymarchedClouds>().enabled = false;
                polaroid_cam.GetComponent<StylizedFog>().enabled = false;


                AkSoundEngine.PostEvent("EEnviroCave",Singleton.Instance.CharacterController.gameObject);
                Debug.Log("Changing to caves");


                Singleton.Instance.SpeechBubbleManager.Hide();

                Singleton.Instance.WeatherManager.SetWeatherAsCaves();

                break;
            // Same as CAVES, except that the cave sound event and the log line are not sent.
            case TYPE_ENVIRO.LIGHTHOUSE:


                water_plane.SetActive(false);
                main_light_islands.gameObject.SetActive(false);
                Singleton.Instance.BoatManager.GetBoatGO().SetActive(false);
                main_cam.clearFlags = CameraClearFlags.SolidColor;
                main_cam.GetComponent<RaymarchedClouds>().enabled = false;
                main_cam.GetComponent<StylizedFog>().enabled = false;

                polaroid_cam.clearFlags = CameraClearFlags.SolidColor;
                polaroid_cam.GetComponent<RaymarchedClouds>().enabled = false;
                polaroid_cam.GetComponent<StylizedFog>().enabled = false;


                Singleton.Instance.SpeechBubbleManager.Hide();

                Singleton.Instance.WeatherManager.SetWeatherAsCaves();

                break;
        }

        // Recorded after the switch for any value, including one with no matching case.
        actual_enviro = _type_enviro;
    }





    /// <summary>
    /// Waits one frame. If Exposure is negative, it restores the previous weather and the volumes
    /// at once. Otherwise it waits a second frame, raises an Exposure of 0 or less to 1, and
    /// restores both after a third frame. For example, an Exposure of 0 becomes 1 on frame two, and
    /// the volumes return on frame three.
    /// </summary>
    private IEnumerator ControlBlendingAmplifyColor()
    {

        AmplifyColorEffect amplify_script = main_cam.GetComponent<AmplifyColorEffect>();

        yield return null;


        if (amplify_script.Exposure >= 0f)
        {
            yield return null;


            if (amplify_script.Exposure <= 0f)
            {
                amplify_script.Exposure = 1.0f;
            }



            yield return null;



            Singleton.Instance.WeatherManager.SetWeatherAsPreviousCaves();


            amplify_script.UseVolumes = true;
            yield break;

        }

        Singleton.Instance.WeatherManager.SetWeatherAsPreviousCaves();

        amplify_script.UseVolumes = true;

    }













}
