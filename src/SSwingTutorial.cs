/*
 * Fades a tutorial overlay that follows the character. It registers itself in Awake so other
 * scripts can reach it through Singleton from their Start. ShowTutorial fades in over 0.75 s, and
 * HideTutorial waits 3 s before fading out.
 */
using System.Collections;
using UnityEngine;

/** @brief Class in charge of the Swing Tutorial*/
public class SSwingTutorial : MonoBehaviour
{
    private CanvasGroup canvas_tutorial;
    /// <summary>
    /// Set by the swing controller after the first real push, and used to show or hide the tutorial
    /// only before that.
    /// </summary>
    public bool once_tutorial;

    private void Awake()
    {
        Singleton.Instance.SwingTutorial = this;
    }

    void Start()
    {

        canvas_tutorial = GetComponent<CanvasGroup>();
        GetComponent<SUIFollowTarget>().SetObjFollow(Singleton.Instance.CharacterController.gameObject);

	}

    public void ShowTutorial()
    {

        StartCoroutine(FadeCoroutine(0.75f, 0f, 1f));
    }

    public void HideTutorial()
    {
        StartCoroutine(WaitToFade(3f));
    }

    private IEnumerator WaitToFade(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(FadeCoroutine(0.75f, 1f, 0f));
    }

    private IEnumerator FadeCoroutine(float _time, float _init_alpha, float _final_alpha)
    {
        float elapsed_time = 0f;

        canvas_tutorial.alpha = _init_alpha;

        while (true)
        {
            elapsed_time += Time.deltaTime;

            // t goes above 1 on the last frame, so the alpha is set to the final value. Example: a
            // 0.3 s frame gives t = 0.4 and an alpha of 0.4 when fading in.
            float t = elapsed_time / _time;
            canvas_tutorial.alpha = Mathf.Lerp(_init_alpha, _final_alpha, t);

            if (elapsed_time >= _time)
            {
                canvas_tutorial.alpha = _final_alpha;
                break;
            }

            yield return null;
        }
    }

}
