/*
 * Runs the opening cinematic. StartIntro places the player on the intro island, gives the camera's
 * animator the intro controller, enters CAMERA_STATE.INTRO and waits the intro clip's length
 * before handing control back. Start must run first: it loads both animator controllers from
 * Resources, reads the clip length, and caches the camera controller and character manager.
 * LogicAfterIntro parents the camera under the character, restores the effects animator, unblocks
 * orbiting, dequeues the input receiver, marks the intro as done and autosaves. Other calls show
 * or stop the intro sentences and start the end or lighthouse-trailer animations on the same
 * animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SIntroManager : MonoBehaviour {

    public SFadeData data_fade_in;
    public SFadeData data_fade_out;

	/// <summary>
	/// Refilled by Refreshtext on every language change.
	/// </summary>
	public List<string> list_sentences = new List<string>();


    //need it for gizmo
	[SerializeField]
	private GameObject intro_island_ray;
    
	private RuntimeAnimatorController intro_anim_controller;
    private RuntimeAnimatorController cam_effects_anim_controller;

    private float anim_time;
    private AnimationClip anim_clip;


    private SCameraController CameraController;
    private SCharacterManager CharacterManager;

	
	public GameObject IntroIslandRay{
		get {
			return intro_island_ray;	
		}
		set{ intro_island_ray = value; }
	}

	void Awake(){
		Singleton.Instance.IntroManager = this;
	}

	void Start () {

		Singleton.Instance.TextManager.OnLanguageChanged.AddListener(Refreshtext);
		Refreshtext();

        intro_anim_controller = Resources.Load<RuntimeAnimatorController>("AnimControllers/SACIntroSequence");
        cam_effects_anim_controller = Resources.Load<RuntimeAnimatorController>("AnimControllers/SACCameraEffectsController");

        // If several clips contain "intro", the last one sets anim_time; if none does, anim_time
        // stays 0.
        foreach (AnimationClip _anim in intro_anim_controller.animationClips)
        {
            if (_anim.name.Contains("intro"))
            {
                anim_clip = _anim;
                anim_time = anim_clip.length;
            }
        }

        CameraController = Singleton.Instance.CameraController;
        CharacterManager = Singleton.Instance.CharacterManager;
    }

	void Update () {
		
	}

	public void Refreshtext(){
		list_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("misc", "M1_INTRO_SENTENCES");
	}

    public void StartIntro()
    {
        Debug.Log("start intro");

        SIslandIntro _intro_arc = Singleton.Instance.ActualArchipelago.GetComponentInChildren<SIslandIntro>(true);
        if(_intro_arc!=null)
            _intro_arc.PlacePlayerInIsland(true, false);

        //activate animator the couple of seconds
        SetCameraAsIntro();


        StartCoroutine(WaitForAnimToFinish());

        // This GameObject is queued as an input receiver; LogicAfterIntro dequeues it.
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
    }


    void SetCameraAsIntro()
    {
        Debug.Log("Set camera as intro");
        CameraController.BlockOrbit = true;
        CameraController.BackSeekingEnabled = false;

        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = intro_anim_controller;

        CameraController.ChangeState(CAMERA_STATE.INTRO);
        
    }

    /// <summary>
    /// function to set all after intro has finished, fired by coroutine match with end of anim
    /// </summary>
    void LogicAfterIntro()
    {
        // The local pose is read before SetParent and applied again afterwards, so the camera
        // keeps the same local offset values under its new parent.
        Vector3 _local_pos = CameraController.transform.localPosition;
        Quaternion _local_rot = CameraController.transform.localRotation;

        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = cam_effects_anim_controller;
        CameraController.transform.SetParent(CharacterManager.transform);

        CameraController.transform.localPosition = _local_pos;
        CameraController.transform.localRotation = _local_rot;

        // Rebind makes the animator pick up the controller just assigned.
        CameraController.gameObject.GetComponent<Animator>().Rebind();

        CameraController.BlockOrbit = false;
        CameraController.BackSeekingEnabled = true;

        Singleton.Instance.InputManager.DequeReceiver();

        Singleton.Instance.AudioManager.SetActualArchipelagoState("Music_INTRO_FadeIn");

        // intro_done is set before the autosave, so the save records it; saving is skipped while
        // the debug flag is set.
        Singleton.Instance.SaveManager.GeneralSaveData.intro_done = true;
        if (!Singleton.Instance.SaveManager.DebugBlockSaveAfterIntro)
        {
            Singleton.Instance.SaveManager.GeneralSaveData.is_valid_savedata = true;
            Singleton.Instance.SaveManager.Autosave(true);
        }
    }


    IEnumerator WaitForAnimToFinish()
    {
        yield return new WaitForSeconds(anim_time);
        // The game returns to NORMAL one frame before the camera and save logic runs.
        Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
        yield return null;
        LogicAfterIntro();
    }

    public void StartSentences()
    {
        Singleton.Instance.UIIntro.ShowSentences(list_sentences, null);
    }
   
    public void StopSentences()
    {
        Singleton.Instance.UIIntro.StopAllCoroutinesOnIntroSentecenes();
    }


    public void OnInputButtonADown()
    {
        // Only god mode lets the A button skip the intro.
        if (Singleton.Instance.GodModeManager.IsGodMode)
        {
            ForceIntroEnd();
        }
    }

    /// <summary>
    /// LogicAfterIntro runs first; StopAllCoroutines then keeps the pending WaitForAnimToFinish
    /// from running it a second time.
    /// </summary>
    private void ForceIntroEnd()
    {
        LogicAfterIntro();
        StopSentences();
        StopAllCoroutines();
        Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = cam_effects_anim_controller;


        CameraController.AlignCameraInFrontInstantly();
    }

    public void EndCinematic()
    {
        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = intro_anim_controller;
        CameraController.gameObject.GetComponent<Animator>().SetBool("boatend_cinematic", true);
    }

    public void LighthouseTrailerCinematic()
    {
        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = intro_anim_controller;
        CameraController.gameObject.GetComponent<Animator>().SetBool("lh_trailer", true);
    }

    /// <summary>
    /// The effects controller goes back in first, then the trailer flag is cleared.
    /// </summary>
    public void StopLighthouseTrailerCinematic()
    {
        CameraController.gameObject.GetComponent<Animator>().runtimeAnimatorController = cam_effects_anim_controller;
        CameraController.gameObject.GetComponent<Animator>().SetBool("lh_trailer", false);
    }
}
