/*
 * Points an on-screen indicator at a box while the box is off screen. NewBox makes the
 * SUIFollowTarget track the box and activates the UI, and Start wires that follower's
 * EnterTheScreen to Hide and ExitTheScreen to Show. While the UI is active and the box is off
 * screen, Update moves the indicator to the clamped screen position and turns it by the projection
 * angle. Hide fades the panel over half a second and starts a coroutine that clears UI_activated
 * after time_to_deactivate. Show cancels that coroutine, but once it finishes only another NewBox
 * brings the pointer back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SBoxDirectionUI : MonoBehaviour 
{
    bool UI_activated = false;

    Canvas canvas_UI;
    AlphaTweens panel_alpha;
    SUIFollowTarget box_2d_position;
    Image box_indicator;

    [SerializeField]
    GameObject go_aux;
    [SerializeField]
    GameObject go_aux_2;


    /// <summary>
    /// Registers with the singleton and caches child components, inactive ones included; the first
    /// Image found becomes the indicator, so hierarchy order decides which image moves and rotates.
    /// </summary>
    void Awake()
    {
        Singleton.Instance.BoxDirectionUI = this;
        canvas_UI = GetComponentInChildren<Canvas>(true);
        panel_alpha = GetComponentInChildren<AlphaTweens>(true);
        box_2d_position = GetComponentInChildren<SUIFollowTarget>(true);
        box_indicator = GetComponentInChildren<Image>(true);
    }

    // Use this for initialization
    void Start ()
    {
        box_2d_position.EnterTheScreen.AddListener(Hide);
        box_2d_position.ExitTheScreen.AddListener(Show);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (UI_activated && !box_2d_position.InsideScreen)
        {
            SetPosition(box_2d_position.GetClampedPos());
            SetRotation(box_2d_position.GetProjectionPointAngle());
        }
    }

    public void NewBox(GameObject _box_gox)
    {
        // InsideScreen still tells of the previous box: cleared, the next check of the new box
        // raises EnterTheScreen, which hides the pointer again when that box is on screen.
        box_2d_position.InsideScreen = false;
        if(!box_2d_position.InsideScreen)
        {
            box_2d_position.StartFollowing(_box_gox, false);
            UI_activated = true;
            Show();
        }
    }

    public void Show()
    {
        if(UI_activated)
        {
            panel_alpha.AlphaToTarget(1.0f, 0.5f);
            // Cancelling the pending deactivation keeps the UI alive when the box leaves the
            // screen again within half a second of entering it.
            if(wait_for_deactivate_coroutine != null) { StopCoroutine(wait_for_deactivate_coroutine); }
        }
    }

    public void Hide()
    {
        if (UI_activated)
        {
            panel_alpha.AlphaToTarget(0.0f, 0.5f);
            wait_for_deactivate_coroutine = WaitForDeactivate();
            StartCoroutine(wait_for_deactivate_coroutine);
        }
    }

    public void DeactivatePermanently()
    {
        panel_alpha.AlphaToTarget(0.0f, 0.0f);
        UI_activated = false;
    }

    void SetPosition(Vector2 _pos)
    {
        box_indicator.rectTransform.anchoredPosition = _pos;
    }

    void SetRotation(float _angle)
    {
        box_indicator.rectTransform.rotation = Quaternion.Euler(new Vector3(0.0f,0.0f, _angle));
    }

    private float time_to_deactivate = 0.5f;
    System.Collections.IEnumerator wait_for_deactivate_coroutine;

    private System.Collections.IEnumerator WaitForDeactivate()
    {
        float elapsed_time = 0.0f;

        while (true)
        {
            elapsed_time += Time.deltaTime;

            if (elapsed_time >= time_to_deactivate)
            {
                Debug.Log("Desactivado Box Direction");
                UI_activated = false;
                break;
            }

            yield return null;
        }
    }
}
