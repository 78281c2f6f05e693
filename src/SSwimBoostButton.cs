/*
 * Animates the swim boost prompt that follows the character. The prompt is a ring built from a
 * black background, a radial fill and a button image, with separate gamepad and keyboard artwork
 * swapped whenever the input type changes. Start hands this object to the character's SwimBoost
 * component and makes it follow the character. AppearCircle, PressCircle and DisappearCircle each
 * start coroutines that fade, scale or fill one Image over a given time. After Start, bg_black,
 * bg_fill and bg_button point at the set for the current input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SSwimBoostButton : MonoBehaviour {
    Image bg_black;
    [SerializeField]
    Image bg_black_gamepad;
    [SerializeField]
    Image bg_black_keyboard;
    Image bg_fill;
    [SerializeField]
    Image bg_fill_gamepad;
    [SerializeField]
    Image bg_fill_keyboard;
    Image bg_button;
    [SerializeField]
    Image bg_button_gamepad;
    [SerializeField]
    Image bg_button_keyboard;

    CanvasGroup canvas_circle;

    public bool ActiveButton 
    {
        // Only false has an effect, hiding the black background; assigning true does nothing.
        set { if (!value) SetAlpha(bg_black, 0f); }
    }

    void Start()
    {
        canvas_circle = GetComponent<CanvasGroup>();
        // The child images found by name serve only as the source state that SetUIAsActualInput
        // copies onto the first input set at the end of Start.
        bg_black = TGScriptUtils.GetFirstTransformInChildsByName(transform, "BG_black").GetComponent<Image>();
        bg_fill = TGScriptUtils.GetFirstTransformInChildsByName(transform, "BG_fill").GetComponentInChildren<Image>();
        ActiveButton = false;

        bg_button = bg_button_gamepad;
        // Expects the character to have a child named SwimBoost carrying an SSwimBoost component,
        // which receives this prompt.
        TGScriptUtils.GetFirstTransformInChildsByName(Singleton.Instance.CharacterController.transform, "SwimBoost").GetComponent<SSwimBoost>().swim_boost_button = this;
        GetComponent<SUIFollowTarget>().SetObjFollow(Singleton.Instance.CharacterController.gameObject);

        canvas_circle.alpha = 0f;

        Singleton.Instance.InputManager.OnInputChange.AddListener(InputHasChanged);
        SetUIAsActualInput();
    }

    void InputHasChanged()
    {
        SetUIAsActualInput();
    }

    private void SetUIAsActualInput()
    {
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
        {
            // Copying scale, y position and alpha from the old image before switching references
            // lets a swap in mid-animation continue from the same look. Coroutines already running
            // keep animating the old images.
            SetImgAsSelectedButton(bg_button_gamepad, bg_button);
            SetImgAsSelectedButton(bg_fill_gamepad, bg_fill);
            SetImgAsSelectedButton(bg_black_gamepad, bg_black);

            bg_button = bg_button_gamepad;
            bg_fill = bg_fill_gamepad;
            bg_black = bg_black_gamepad;
        }
        else
        {
            SetImgAsSelectedButton(bg_button_keyboard, bg_button);
            SetImgAsSelectedButton(bg_fill_keyboard, bg_fill);
            SetImgAsSelectedButton(bg_black_keyboard, bg_black);

            bg_button = bg_button_keyboard;
            bg_fill = bg_fill_keyboard;
            bg_black = bg_black_keyboard;
        }
    }

    void SetImgAsSelectedButton(Image _img_to_select, Image _img_selected)
    {
        SetScale(_img_to_select, _img_selected.GetComponent<RectTransform>().localScale.x);
        SetYPos(_img_to_select, _img_selected.GetComponent<RectTransform>().anchoredPosition3D.y);
        SetAlpha(_img_to_select, _img_selected.color.a);
    }

    public void AppearCircle(float _time)
    {
        canvas_circle.alpha = 1f;
        SetYPos(bg_button, 2.5f);

        SetScale(bg_black, 1f);
        SetAlpha(bg_black, 0f);
        StartCoroutine(FadeCoroutine(bg_black, _time, bg_black.color.a, 1f));

        SetScale(bg_fill, 1f);
        SetAlpha(bg_fill, 0f);
        StartCoroutine(FadeCoroutine(bg_fill, _time, bg_fill.color.a, 1f));

        SetScale(bg_button, 1f);
        SetAlpha(bg_button, 0f);
        // The button fades only to half alpha here; FillCircleCoroutine raises it to full once the
        // ring is filled.
        StartCoroutine(FadeCoroutine(bg_button, _time, bg_button.color.a, 0.5f));

        SetFillAmount(bg_fill, 0f);
        // The fill enumerator is kept so that StopFillCircle can stop it before the ring
        // completes.
        fill_circle = FillCircleCoroutine(bg_fill, _time);
        StartCoroutine(fill_circle);
    }

    public void DisappearCircle(float _time)
    {        
        // Each image fades to 0 and shrinks from its current scale to 0.5 over the same time.
        StartCoroutine(FadeCoroutine(bg_black, _time, bg_black.color.a, 0f));
        StartCoroutine(ScaleCoroutine(bg_black, _time, bg_black.GetComponent<RectTransform>().localScale.x, 0.5f));
        StartCoroutine(FadeCoroutine(bg_fill, _time, bg_fill.color.a, 0f));
        StartCoroutine(ScaleCoroutine(bg_fill, _time, bg_fill.GetComponent<RectTransform>().localScale.x, 0.5f));
        StartCoroutine(FadeCoroutine(bg_button, _time, bg_button.color.a, 0f));
        StartCoroutine(ScaleCoroutine(bg_button, _time, bg_button.GetComponent<RectTransform>().localScale.x, 0.5f));
    }

    public void PressCircle(float _time)
    {
        SetYPos(bg_button, 0f);
        SetAlpha(bg_black, 0f);
        StartCoroutine(ScaleCoroutine(bg_black, _time, bg_black.GetComponent<RectTransform>().localScale.x, 1.5f));
        StartCoroutine(ScaleCoroutine(bg_fill, _time, bg_fill.GetComponent<RectTransform>().localScale.x, 1.5f));
        StartCoroutine(ScaleCoroutine(bg_button, _time, bg_button.GetComponent<RectTransform>().localScale.x, 1.5f));

        // All three fades start from the button's alpha, so the black and fill images first jump
        // to that value.
        StartCoroutine(FadeCoroutine(bg_black, _time, bg_button.color.a, 0f));
        StartCoroutine(FadeCoroutine(bg_fill, _time, bg_button.color.a, 0f));
        StartCoroutine(FadeCoroutine(bg_button, _time, bg_button.color.a, 0f));
    }

    public void SetYPos(Image _img, float _ypos)
    {
        Vector3 newVec = _img.GetComponent<RectTransform>().anchoredPosition3D;
        Vector3 newPos = new Vector3(newVec.x, _ypos, _img.GetComponent<RectTransform>().position.z);
        _img.GetComponent<RectTransform>().anchoredPosition3D = newPos;
    }

    public void SetScale(Image _img, float _scale_amount)
    {
        _img.GetComponent<RectTransform>().localScale = new Vector3(_scale_amount, _scale_amount, _scale_amount);
    }

    public void SetAlpha(Image _img, float _alpha_amount)
    {
        Color auxc = _img.color;
        auxc.a = _alpha_amount;
        _img.color = auxc;
    }

    public void SetFillAmount(Image _img, float _fill_amount)
    {
        _img.fillAmount = _fill_amount;
    }

    public void StopFillCircle()
    {
        // fill_circle is never cleared, so after the first AppearCircle any call fades the circle
        // out over 0.5 seconds, even when the fill has already finished.
        if(fill_circle != null)
        {
            StopCoroutine(fill_circle);
            DisappearCircle(0.5f);
        }
    }

    private IEnumerator fill_circle;
    private IEnumerator FillCircleCoroutine(Image _img, float _time)
    {
        float elapsed_time = 0f;

        while (true)
        {
            elapsed_time += Time.deltaTime;
            float t = elapsed_time / _time;
            // Sine easing makes the fill start fast and slow down near the end: with _time 1, at
            // 0.5 s t becomes sin(π/4) ≈ 0.71, so the ring is 71% full.
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
            _img.fillAmount = Mathf.Lerp(0f, 1f, t);

            if(elapsed_time >= _time)
            {
                _img.fillAmount = 1f;
                // Completing the fill sets the button image to full alpha, up from the 0.5 that
                // AppearCircle faded it to.
                SetAlpha(bg_button, 1f);
                break;
            }

            yield return null;
        }
    }

    private IEnumerator FadeCoroutine(Image _img, float _time, float _init_alpha, float _final_alpha)
    {
        float elapsed_time = 0f;
        Color aux = _img.color;
        aux.a = _init_alpha;
        _img.color = aux;

        while (true)
        {
            elapsed_time += Time.deltaTime;
            float t = elapsed_time / _time;            
            // Lerp clamps t to 1, and the final assignment below sets the exact target once time
            // runs out; with _time 0.5 at 60 fps, the alpha moves about 1/30 of its range per
            // frame.
            aux.a = Mathf.Lerp(_init_alpha, _final_alpha, t);
            _img.color = aux;

            if (elapsed_time >= _time)
            {
                aux.a = _final_alpha;
                _img.color = aux;
                break;
            }

            yield return null;
        }
    }

    private IEnumerator ScaleCoroutine(Image _img, float _time, float _init_scale, float _final_scale)
    {
        float elapsed_time = 0f;
        // The start scale is applied at once, so a new scale coroutine snaps the image to
        // _init_scale before it interpolates.
        _img.GetComponent<RectTransform>().localScale = new Vector3(_init_scale, _init_scale, _init_scale);

        while (true)
        {
            elapsed_time += Time.deltaTime;
            float t = elapsed_time / _time;
            float scale_amount = Mathf.Lerp(_init_scale, _final_scale, t);
            _img.GetComponent<RectTransform>().localScale = new Vector3(scale_amount, scale_amount, scale_amount);

            if (elapsed_time >= _time)
            {
                _img.GetComponent<RectTransform>().localScale = new Vector3(_final_scale, _final_scale, _final_scale);
                break;
            }

            yield return null;
        }
    }    
}
