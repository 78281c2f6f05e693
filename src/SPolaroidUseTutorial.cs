/*
 * Shows one polaroid tutorial hint panel at a time on a child canvas and fades the panels with
 * AlphaTweens. Start finds the canvas and the three panels, so the other methods need Start to
 * have run first. ChangeHint fades the current panel out, and after fade_time NextHint activates
 * the canvas and fades the chosen panel in. HideTutorial and ShowTutorial fade that same panel.
 * EndTutorial fades it and then disables the canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SPolaroidUseTutorial : MonoBehaviour {



	#region Hints

	public enum HINTS{
		USE_POLAROID = 0,
		CHANGE_FOCUS,
		CHANGE_LIGHT,
		TAKE_PHOTO
	}

	#endregion


	private GameObject canvas;
	private AlphaTweens actual_hint;
	private IEnumerator current_coroutine;
	private List<AlphaTweens> hint_list = new List<AlphaTweens>();
	private float fade_time = 0.5f;

	#region MonoBehaviourMethods

	private void Awake () {
		Singleton.Instance.PolaroidUseTutorialUI = this;
	}


	private void Start () {
		canvas = TGScriptUtils.GetFirstTransformInChildsContainingString (transform, "Canvas").gameObject;
		canvas.SetActive (false);
		// List order matters: NextHint maps CHANGE_FOCUS, CHANGE_LIGHT and TAKE_PHOTO to indices
		// 0, 1 and 2.
		hint_list.Add (TGScriptUtils.GetFirstTransformInChildsByName (transform, "PanelFocus").GetComponent<AlphaTweens> ());
		hint_list.Add (TGScriptUtils.GetFirstTransformInChildsByName (transform, "PanelBrightness").GetComponent<AlphaTweens> ());
		hint_list.Add (TGScriptUtils.GetFirstTransformInChildsByName (transform, "PanelShot").GetComponent<AlphaTweens> ());
	}

	#endregion


	#region PublicMethods

	public void ChangeHint(SPolaroidUseTutorial.HINTS _next_hint){
		if (actual_hint != null) {
			actual_hint.AlphaToTarget (0.0f, fade_time, 0.0f, null);
			// Stopping the pending wait means only the latest request is shown: with two calls 0.2
			// s apart, only the second hint appears, 0.5 s after the second call.
			if (current_coroutine != null){
				StopCoroutine(current_coroutine);
			}
			current_coroutine = WaitToNext (fade_time, _next_hint);
			StartCoroutine (current_coroutine);
			return;
		}
        
        NextHint(_next_hint);
	}


	private IEnumerator WaitToNext(float waitTime, SPolaroidUseTutorial.HINTS _next_hint) {
		yield return new WaitForSeconds (waitTime);
		NextHint (_next_hint);
	}


	public void NextHint(SPolaroidUseTutorial.HINTS _next_hint){
		canvas.SetActive (true);
		switch (_next_hint) {
		// USE_POLAROID selects no panel, so the panel shown before fades back in.
		case SPolaroidUseTutorial.HINTS.USE_POLAROID:
			break;

		case SPolaroidUseTutorial.HINTS.CHANGE_FOCUS:
			actual_hint = hint_list[0];
			break;

		case SPolaroidUseTutorial.HINTS.CHANGE_LIGHT:
			actual_hint = hint_list[1];
			break;

		case SPolaroidUseTutorial.HINTS.TAKE_PHOTO:
			actual_hint = hint_list[2];
			break;
		}
		
		actual_hint.AlphaToTarget (1.0f, fade_time, 0.0f, null);
	}


	public void HideTutorial(){
		actual_hint.AlphaToTarget (0.0f, fade_time, 0.0f, null);
	}


	public void ShowTutorial(){
		actual_hint.AlphaToTarget (1.0f, fade_time, 0.0f, null);
	}

	
	public void EndTutorial(){
		if (canvas.activeSelf) {
			actual_hint.AlphaToTarget (0.0f, fade_time, 0.0f, DisableCanvas);
		}
	}


	private void DisableCanvas(){
		canvas.SetActive (false);
	}

	#endregion
}
