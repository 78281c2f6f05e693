/*
 * Shows or hides a tutorial panel that follows the character, by fading its CanvasGroup alpha in a
 * coroutine. Only the SWIM panel registers itself on the singleton, where SSwimBoost uses
 * once_tutorial and HideTutorialDelayed to dismiss it on the first boost. Only one fade runs at a
 * time: starting a new fade stops the previous one.
 */
using System.Collections;
using UnityEngine;

public class SUITutorial : MonoBehaviour
{
    public enum UI_TUTORIAL { SWIM, WAVE };


    CanvasGroup canvas_tutorial;
    public bool once_tutorial = false;

    [SerializeField] UI_TUTORIAL ui_titorial;

    
    IEnumerator current_routine = null;

    // -----------------------------
    void Awake()
    {
        // A WAVE panel is never registered, so it is reached only through direct references.
        if (ui_titorial == UI_TUTORIAL.SWIM) Singleton.Instance.SwimTutorial = this;
    }
    void Start()
    {
        canvas_tutorial = GetComponent<CanvasGroup>();
        GetComponent<SUIFollowTarget>().SetObjFollow(Singleton.Instance.CharacterController.gameObject);
    }

    public void ShowTutorial()
    {
        if (current_routine != null) StopCoroutine(current_routine);
        // Show fades from 0 to 1 over 0.75 seconds (arguments: time, start alpha, end alpha).
        current_routine = FadeCoroutine(0.75f, 0f, 1f);
        StartCoroutine(current_routine);
    }

    public void ShowTutorialWithoutFade()
    {
        // The instant show uses alpha 0.75, while a faded show ends at full alpha 1.
        canvas_tutorial.alpha = 0.75f;
    }

    public void HideTutorialWithoutFade()
    {
        canvas_tutorial.alpha = 0f;
    }

    public void HideTutorialDelayed()
    {
        if (current_routine != null) StopCoroutine(current_routine);
        // Jumps to alpha 1 first and then fades to 0 over 0.15 s, whatever the current alpha is.
        current_routine = FadeCoroutine(0.15f, 1f, 0f);
        StartCoroutine(current_routine);
    }

    IEnumerator FadeCoroutine(float _time, float _init_alpha, float _final_alpha)
    {
        float elapsed_time = 0f;
        canvas_tutorial.alpha = _init_alpha;
        while (true)
        {
            elapsed_time += Time.deltaTime;
            float t = elapsed_time / _time;
            // t passes 1 on the last frame. Mathf.Lerp clamps it, and the line below sets the
            // exact final alpha anyway.
            canvas_tutorial.alpha = Mathf.Lerp(_init_alpha, _final_alpha, t);

            if(elapsed_time >= _time)
            {
                canvas_tutorial.alpha = _final_alpha;
                break;
            }
            yield return null;
        }

       
    }
}
