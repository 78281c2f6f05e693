/*
 * Implements the character's photo-taking state. Entering it hides the HUD and speech bubbles,
 * blocks character input, freezes the rigidbody and switches to the polaroid camera, and leaving
 * it undoes each of those steps and goes back to the character camera. Input handlers fall into
 * three actions: exit, which stops the screenshot and returns both character and camera to NORMAL;
 * take a photo; and tweet the previewed photo. The actions reach the polaroid camera object
 * through the camera manager and use its SScreenshotBehaviour and SPolaroidCameraBehaviour
 * components.
 */
using UnityEngine;
using UnityEngine.Events;

public class SCharacterStatePolaroid : SCharacterState {

	/// <summary>
	/// Set on the first entry, so the focus-change hint is requested only once for each instance of
	/// this state.
	/// </summary>
	bool first_time = false;
	public SCharacterStatePolaroid( SCharacterManager _character_manager_child, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : base( _character_manager_child,  _character_controller,  _animator_manager, _camera_controller) {
		
	}

	/// <summary>
	/// Invoked on every entry, before the UI is hidden and input is blocked.
	/// </summary>
	public UnityEvent OnEnterPolaroidState = new UnityEvent();

	public override SCharacterBaseState.CHARACTER_STATE MyState {
		get {
			return CHARACTER_STATE.POLAROID;
		}
	}

	public override void OnEnterState ()
	{
		if (!first_time) {
			first_time = true;
			if (Singleton.Instance.PolaroidUseTutorialUI != null) {
				Singleton.Instance.PolaroidUseTutorialUI.ChangeHint (SPolaroidUseTutorial.HINTS.CHANGE_FOCUS);
			}
		}
		OnEnterPolaroidState.Invoke ();
		Singleton.Instance.SpeechBubbleManager.HideAllSpeechBubbles ();
		Singleton.Instance.UI_Manager.HideAllUI ();
		CharacterManager.IsInputBlocked = true;
		CharacterController.MyRigibody.isKinematic = true;

		// Without a registered polaroid camera, the state falls straight back to NORMAL for both
		// character and camera instead of staying in a state with nothing to show.
		if (Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM) != null) {
			Singleton.Instance.CameraManager.ChangeCameraTo (SCameraManager.CAMERATYPE.POLAROID_CAM);
			CharacterManager.ShowPlayerRenderers (false);
		} else {
			Debug.LogError ("Polaroid Camera not added on CameraManager");
			CharacterManager.ChangeToState (CHARACTER_STATE.NORMAL);
			CameraController.ChangeState (CAMERA_STATE.NORMAL);
		}
	}

	/// <summary>
	/// Shows the player renderers again, which only the camera branch of OnEnterState hides.
	/// </summary>
	public override void OnExitState ()
	{
		Singleton.Instance.SpeechBubbleManager.ShowAllSpeechBubbles ();
		Singleton.Instance.UI_Manager.ShowAllUI ();
		CharacterManager.IsInputBlocked = false;
		CharacterController.MyRigibody.isKinematic = false;
		CharacterManager.ShowPlayerRenderers (true);
		Singleton.Instance.CameraManager.ChangeCameraTo (SCameraManager.CAMERATYPE.CHARACTER_CAM);
	}

	public override void ButtonB ()
	{
		ExitPolaroid ();
	}

	public override void LeftButton ()
	{
		ExitPolaroid ();
	}

	public override void KeyboardPolaroid ()
	{
		// ExitPolaroid runs before the base handler, so the character state is already NORMAL when
		// the base code runs.
		ExitPolaroid ();
		base.KeyboardPolaroid ();
	}

	public override void KeyboardCancel ()
	{
		ExitPolaroid ();
		base.KeyboardCancel ();
	}

	public override void KeyboardExitUp ()
	{
		Singleton.Instance.InputManager.BlockFrameInput ();
		ExitPolaroid ();
		base.KeyboardExitUp ();
	}

	/// <summary>
	/// Every exit handler in this state funnels through here: it stops the screenshot first, then
	/// resets character and camera states.
	/// </summary>
	void ExitPolaroid(){
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SScreenshotBehaviour> ().StopPhoto ();
		CharacterManager.ChangeToState (CHARACTER_STATE.NORMAL);
		CameraController.ChangeState (CAMERA_STATE.NORMAL);
	}

	public override void ButtonA ()
	{
		TakePhoto ();
	}

	public override void KeyboardClick ()
	{
		TakePhoto ();
	}

	public override void KeyboardUse ()
	{
		TakePhoto ();
	}

	public override void ButtonX ()
	{
		// Needs both a photo in the preview and a tweet button. The X button and the tweet key
		// differ only in the button id passed to StartLogic.
		if (Singleton.Instance.UIPolaroidManager.PreviewHasPhoto && Singleton.Instance.UIPolaroidManager.TweetPolaroidButton != null) {
			Singleton.Instance.UIPolaroidManager.TweetPolaroidButton.StartLogic( TweetFromPolaroid , null , BUTTONS.BUTTON_X);
		}
	}

	public override void KeyboardTweet ()
	{
		if (Singleton.Instance.UIPolaroidManager.PreviewHasPhoto && Singleton.Instance.UIPolaroidManager.TweetPolaroidButton != null) {
			Singleton.Instance.UIPolaroidManager.TweetPolaroidButton.StartLogic( TweetFromPolaroid , null , BUTTONS.BUTTON_TWEET);
		}
	}

	/// <summary>
	/// Left empty, so Y does nothing while taking photos.
	/// </summary>
	public override void ButtonY ()
	{
	}

	public override void R3Button ()
	{
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SPolaroidCameraBehaviour> ().ToggleSelfieMode ();
	}
	public override void KeyboardSelfie ()
	{
		base.KeyboardSelfie ();
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SPolaroidCameraBehaviour> ().ToggleSelfieMode ();
	}


	/// <summary>
	/// The side-mission manager records the new photo and fires OnTakePhoto before the screenshot
	/// call, and the special-photo check runs after it, followed by a sound event and an analytics
	/// event.
	/// </summary>
	void TakePhoto(){
		Singleton.Instance.SideMissionPhotoManager.NewPhoto ();
		Singleton.Instance.SideMissionPhotoManager.OnTakePhoto.Invoke ();
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SScreenshotBehaviour> ().TakePhoto ();

		Singleton.Instance.SideMissionPhotoManager.CheckIfPreviewPolaroidIsSpecial ();

        AkSoundEngine.PostEvent("EPolaroidPhoto", CharacterController.gameObject);

		//REGISTER EVENT IN ANALYTICS
		Singleton.Instance.AnalyticsManager.SendCustomEvent("PolaroidPhotoTaken");
	}

	void BlockPolaroidInput(){
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SPolaroidCameraBehaviour> ().BlockInput = true;
	}

	/// <summary>
	/// Passed as the callback to tweet authorization, so camera input comes back when that flow
	/// calls it.
	/// </summary>
	void UnblockPolaroidInput(){
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SPolaroidCameraBehaviour> ().BlockInput = false;
	}

	/// <summary>
	/// Freezes polaroid camera input, hands the preview sprite to the tweet manager, then starts
	/// authorization.
	/// </summary>
	void TweetFromPolaroid(){
		Singleton.Instance.CameraManager.GetCameraType (SCameraManager.CAMERATYPE.POLAROID_CAM).GetComponent<SPolaroidCameraBehaviour> ().BlockInput = true;

		Singleton.Instance.TweetManager.PolaroidToTweet = Singleton.Instance.UIPolaroidManager.PolaroidPreview.sprite;
		Singleton.Instance.UITwitterManager.StartTweetAuthorizationLogic (false, UnblockPolaroidInput);
	}
}
