/*
 * Full-screen color fade. An image under the first child of the first child is tinted one of the
 * BASIC_COLORS, canvas_group alpha is set to a start value, and alpha_fade tweens it to the end
 * value. FadeIn starts opaque and ends transparent, FadeOut does the reverse, and FromToFadeOut
 * goes to opaque from the current alpha. Each call replaces the stored callback, which
 * OnFinishFade runs when the tween ends. Initialize runs lazily on first use, so fades can be
 * requested before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public enum BASIC_COLORS { BLACK,WHITE, RED, BLUE, GREEN}

/// <summary>
/// Serializable so that delay and duration can be set in the inspector; duration defaults to one
/// second.
/// </summary>
[System.Serializable]
public class SFadeData
{
    public float delay;
    public float duration = 1.0f;
}

public class UIFadeManager : SUIBaseScreen {

    private Image image_fade;
    private UnityAction callback;

    private void Awake()
    {
        Singleton.Instance.UIFadeManager = this;
        // Expects the fade image on child 0 of child 0.
        image_fade = transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>();
    }

    void Start()
    {
        if (!is_initialized)
        {
            Initialize();
        }
    }

    public void ForceBlackScreen()
    {
        // Makes the screen fully covered at once, but only if canvas_group is already set.
        if(canvas_group != null)
        {
            canvas_group.alpha = 1;
        }
    }

    public void BasicFadeIn()
    {
        FadeIn(0, 1, null, BASIC_COLORS.BLACK);
    }

    public void BasicFadeOut()
    {
        FadeOut(0, 1, null, BASIC_COLORS.BLACK);
    }

    private void ChangeColor(BASIC_COLORS _color)
    {
        switch (_color)
        {
            case BASIC_COLORS.BLACK:
                image_fade.color = Color.black;
                break;
            case BASIC_COLORS.WHITE:
                image_fade.color = Color.white;
                break;
            case BASIC_COLORS.RED:
                image_fade.color = Color.red;
                break;
            case BASIC_COLORS.BLUE:
                image_fade.color = Color.blue;
                break;
            case BASIC_COLORS.GREEN:
                image_fade.color = Color.green;
                break;

        }
    }

    public void FadeIn(float _delay = 0, float _duration = 1, UnityAction _callback = null,BASIC_COLORS _color = BASIC_COLORS.BLACK)
    {
        if (!is_initialized)
        {
            Initialize();
        }
        ChangeColor(_color);
        callback = _callback;
        canvas_group.alpha = 1.0f;
        alpha_fade.AlphaToTarget(0, _duration, _delay, OnFinishFade);
    }
    public void FadeOut(float _delay = 0, float _duration = 1, UnityAction _callback = null, BASIC_COLORS _color = BASIC_COLORS.BLACK)
    {
        if (!is_initialized)
        {
            Initialize();
        }
        ChangeColor(_color);
        callback = _callback;
        canvas_group.alpha = 0;
        alpha_fade.AlphaToTarget(1, _duration, _delay, OnFinishFade);
    }

    public void FadeIn(SFadeData _fade_data, UnityAction _callback)
    {
        // The SFadeData overloads always fade in black, since they pass no color.
        FadeIn(_fade_data.delay, _fade_data.duration, _callback);
    }

    public void FadeOut(SFadeData _fade_data, UnityAction _callback)
    {
        FadeOut(_fade_data.delay, _fade_data.duration, _callback);
    }
    
    public void FromToFadeOut(float _delay = 0, float _duration = 1, UnityAction _callback = null, BASIC_COLORS _color = BASIC_COLORS.BLACK)
    {
        if (!is_initialized)
        {
            Initialize();
        }
        ChangeColor(_color);
        callback = _callback;
        // Unlike FadeOut, the alpha is not reset first, so a screen that is already partly covered
        // continues from its current alpha.
        alpha_fade.AlphaToTarget(1, _duration, _delay, OnFinishFade);
    }

    /// <summary>
    /// Runs whatever callback the latest fade call stored, or nothing if that call passed null.
    /// </summary>
    public void OnFinishFade()
    { 
        if(callback != null)
        {
            callback();
        }
    }

    // Update is called once per frame
	void Update () {
	
	}
}
