/*
 * Shows the wave tutorial prompt, one showing at a time, and hides it after 15 seconds or when
 * InputManager reports one of two inputs. While the prompt is shown, this listens to
 * InputManager.OnSendInput. HideSimpleUI removes that listener and clears showing_ui, and both the
 * timer and the input handler check that flag before hiding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SUIShowWaveUI : MonoBehaviour {
    private InputManager input_manager;

    private bool showing_ui = false;

    private IEnumerator rutine_hide;

    // Use this for initialization
    void Start () {
        input_manager = Singleton.Instance.InputManager;
    }

    public void ShowSimpleUI() {
        if (!showing_ui) {
            Singleton.Instance.UIWaveTutorial.ShowTutorial();
            Singleton.Instance.InputManager.OnSendInput.AddListener(ReceiveInput);
            showing_ui = true;
            // Stops any earlier timer so an old countdown cannot hide this newer showing early.
            if (rutine_hide != null) {
                StopCoroutine(rutine_hide);
            }
            rutine_hide = HideAfterTime();
            StartCoroutine(rutine_hide);

            // Following the character mesh is optional and happens only when a SUIFollowTarget
            // child exists.
            if (GetComponentInChildren<SUIFollowTarget>() != null) {
                GetComponentInChildren<SUIFollowTarget>().StartFollowing(Singleton.Instance.CharacterController.GOCharacterMesh, true);
            }
        }
    }

    private IEnumerator HideAfterTime() {
        yield return new WaitForSeconds(15);
        // The flag check prevents a second hide when an input already closed the prompt.
        if (showing_ui) {
            HideSimpleUI();
        }
    }

    public void HideSimpleUI() {
        showing_ui = false;
        Singleton.Instance.UIWaveTutorial.DisableUI();
        Singleton.Instance.InputManager.OnSendInput.RemoveListener(ReceiveInput);
    }

    private void ReceiveInput(string _input) {
        if (showing_ui) {
            if (_input == "OnInputButtonXDown" || _input == "OnInputWaveMirrorDown") {
                HideSimpleUI();
            }
        }
    }

    



}
