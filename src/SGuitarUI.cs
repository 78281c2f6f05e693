/*
 * Guitar play overlay: shows and fades a panel that follows the character, places a chord selector
 * on a circle from stick input, and flashes a chord image that then fades out. Awake registers it
 * on the singleton. Start gathers the chord images in child order from parent_chords_ui, so the
 * indices passed to SelectChord follow that order. Show and Hide use panel_alpha, which is set
 * only when panel_follow_target is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SGuitarUI : MonoBehaviour {

    Canvas canvas_UI;

    public SGuitarUICompass GuitarCompassUI
    {
        get
        {
            return ui_compass;
        }
    }

    [SerializeField]
    SGuitarUICompass ui_compass;
    [SerializeField]
    GameObject panel_ui;
    AlphaTweens panel_alpha;
    [SerializeField]
    private SUIFollowTarget panel_follow_target;
    [SerializeField]
    GameObject parent_chords_ui;
    List<Image> list_chords_img = new List<Image>();

    [SerializeField]
    RectTransform chord_selector;
    [SerializeField]
    float radius_chord_selector;
    Vector2 v_normalized;


    void Awake()
    {
        Singleton.Instance.GuitarUI = this;
        canvas_UI = GetComponentInChildren<Canvas>(true);
        // Leaves the canvas object inactive until Show turns it on.
        canvas_UI.gameObject.SetActive(true);
        canvas_UI.gameObject.SetActive(false);
    }

	void Start () 
    {
        if (panel_follow_target != null)
        {
            panel_follow_target.StartFollowing(Singleton.Instance.CharacterController.GOCharacterMesh, true);
            panel_alpha = panel_ui.GetComponent<AlphaTweens>();
        }

        for (int i = 0; i < parent_chords_ui.transform.childCount; i++)
        {
            list_chords_img.Add(parent_chords_ui.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>());
        }
	}

    public void Show()
    {
        canvas_UI.gameObject.SetActive(true);

        panel_alpha.FromAlphatoTarget(0, 1, 1, 0, null);
    }

    public void Hide()
    {
        // Does nothing when the canvas is already inactive; otherwise the panel fades and
        // DeactivateCanvas turns the canvas off once the fade ends.
        if(canvas_UI.gameObject.activeInHierarchy)
        {
            panel_alpha.AlphaToTarget(0, 1, 0, DeactivateCanvas);
        }
        
    }


    void DeactivateCanvas()
    {
        canvas_UI.gameObject.SetActive(false);
    }
    IEnumerator fade_chord_selected_rutine;
    /// <summary>
    /// actual_time grows by deltaTime / _time_to_fade each frame and is then divided by
    /// _time_to_fade again, so percentage reaches 1 after _time_to_fade squared seconds: 2 gives 4
    /// seconds and 0.5 gives 0.25 seconds.
    /// </summary>
    IEnumerator FadeChordSelected(int _index_chord,float _time_to_fade)
    {
        float actual_time = 0;
        float seconds_to_lerp = _time_to_fade;
        float delta = 1 / seconds_to_lerp;
        float percentage = 0;

        while (true)
        {
            actual_time += delta * Time.deltaTime;
            percentage = (actual_time / seconds_to_lerp);

            list_chords_img[_index_chord].color = Color.Lerp(Color.white, Color.clear, percentage);

            // Ends the routine with the image fully transparent.
            if (percentage >= 1)
            {
                list_chords_img[_index_chord].color = Color.clear;
                break;
            }
            yield return null;
        }
    }

    public void SetChordSelectorPosition(float _input_horizontal, float _input_vertical)
    {
        // Vector2.Normalize turns a near-zero input into zero, which puts the selector at the
        // center; any other input lands on the circle of radius_chord_selector, so (1, 1) becomes
        // about (0.707, 0.707) times the radius.
        v_normalized = new Vector2(_input_horizontal, _input_vertical);
        v_normalized.Normalize();
        v_normalized *= radius_chord_selector;
        chord_selector.anchoredPosition = v_normalized;
    }

    public void StopPlaying()
    {
       // The fade is stopped before the reset so it cannot recolor a chord afterwards; the compass
       // guide then goes back to the start.
       if (fade_chord_selected_rutine != null)
       {
           StopCoroutine(fade_chord_selected_rutine);
       }
       ResetAllChords();

       GuitarCompassUI.SetGuideAsCompass(0);
    }

    public void SelectChord(int _index_chord_selected, float _time_to_fade)
    {
        // Clears every chord and cancels any earlier fade before starting a new one; the stored
        // enumerator lets the next call or StopPlaying cancel it.
        ResetAllChords();

       
        if (fade_chord_selected_rutine != null)
        {
            StopCoroutine(fade_chord_selected_rutine);
        }

        fade_chord_selected_rutine = FadeChordSelected(_index_chord_selected,_time_to_fade);
        StartCoroutine(fade_chord_selected_rutine);
    }

    public void ResetAllChords()
    {
        for (int i = 0; i < list_chords_img.Count; i++)
        {
            list_chords_img[i].color = Color.clear;
        }
    }
}
