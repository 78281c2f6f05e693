/*
 * Game state for loading screens. Entering it disables the character camera, clears and blocks
 * character input, routes input to the game manager's object and shows the loading canvas. Leaving
 * it undoes the input routing and camera change, then restores sound: the volume settings are
 * reapplied after a short delay through a coroutine, and if an archipelago is current its start
 * event is posted. Enter and exit must stay paired, since each enqueues or dequeues exactly one
 * input receiver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameStates
{
    public class SLoadingState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.LOADING;
        public override void OnEnterState()
        {
            //Main Camera
            Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).enabled = false;

            //PLAYER
            Singleton.Instance.CharacterManager.ResetInput();
            // Clearing input before blocking keeps any held input from carrying into the blocked
            // state.
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

            //INPUTS
            Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.GameManager.gameObject);

            Singleton.Instance.LoadingScreenManager.ShowCanvas(true);
            base.OnEnterState();
        }

        /// <summary>
        /// The DequeReceiver below removes the receiver pushed in OnEnterState; calling exit
        /// without a prior enter would dequeue someone else's receiver.
        /// </summary>
        public override void OnExitState()
        {
            base.OnExitState();
            //INPUTS
            Singleton.Instance.InputManager.DequeReceiver();

            //Main Camera
            Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).enabled = true;

            //We turn the sound again if it was muted on LOADING
            if (Singleton.Instance.SoundIsMutedWhileLoading)
            {
                // The muted flag is cleared if it was set; the delayed volume restore is started
                // in both branches.
                Singleton.Instance.SoundIsMutedWhileLoading = false;

                // The coroutine runs on the shared launcher because this state is a plain class
                // and cannot start coroutines itself.
                Singleton.Instance.CoroutineLauncher.StartCoroutine(SoundsAfterLoadDelay());
            }
            else
            {
                Singleton.Instance.CoroutineLauncher.StartCoroutine(SoundsAfterLoadDelay());
            }

            if (Singleton.Instance.ActualArchipelago != null)
            {
                // The event name is built from the archipelago type, so a WIND archipelago posts
                // "EStartPlaying_WIND" on the character's object.
                AkSoundEngine.PostEvent("EStartPlaying_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString(), Singleton.Instance.CharacterController.gameObject);

                // The wind start state is set only when the audio manager reports no archipelago
                // state yet, so an existing one is not overwritten.
                if (Singleton.Instance.ActualArchipelago.TypeArchipelago == TYPE_ARCHIPELAGO.WIND && string.IsNullOrEmpty(Singleton.Instance.AudioManager.GetActualArchipelagoState()))
                {
                    Singleton.Instance.AudioManager.SetState("ARCH_WIND", "START");
                }


            }
        }

        /// <summary>
        /// Waits 1.5 seconds of scaled time, then sets the music, effects and master sliders from
        /// the saved options, with a null game object so each value is global, each fading in over
        /// 3000 ms on an exponential curve.
        /// </summary>
        IEnumerator SoundsAfterLoadDelay()
        {
            yield return new WaitForSeconds(1.5f);

            AkSoundEngine.SetRTPCValue("Music_Vol_Slide", Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MusicVolume, null, 3000, AkCurveInterpolation.AkCurveInterpolation_Exp1);
            AkSoundEngine.SetRTPCValue("SFX_Vol_Slide", Singleton.Instance.OptionsManager.OptionsData.SoundOptions.SoundVolume, null, 3000, AkCurveInterpolation.AkCurveInterpolation_Exp1);
            AkSoundEngine.SetRTPCValue("Master_Vol_Slide", Singleton.Instance.OptionsManager.OptionsData.SoundOptions.MasterVolume, null, 3000, AkCurveInterpolation.AkCurveInterpolation_Exp1);
        }

    }
}
