/*
 * Drives the lighthouse trailer shot. StartSequence queues a character move to target_pos, runs
 * it, then puts the camera in LH_SCENE, whose enter step starts the lighthouse cinematic.
 * StopSequence undoes each part, returning camera and character to NORMAL.
 */
using UnityEngine;

public class STrailerLightHouseScene : MonoBehaviour {

    [SerializeField]
    private Transform target_pos;

    private float player_speed = 1.15f;

    public void StartSequence () {
        Singleton.Instance.CharacterInstructionSystem.MoveTo(target_pos.position, player_speed);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions();


        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.LH_SCENE);
    }
	
    /// <summary>
    /// Also callable from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Stop Sequence")]
	public void StopSequence () {
        Singleton.Instance.CharacterInstructionSystem.StopExecutions();

        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.IntroManager.StopLighthouseTrailerCinematic();
	}
}
