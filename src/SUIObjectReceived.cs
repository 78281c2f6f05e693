/*
 * Shows a popup with an object's icon and name that fades in and, unless told otherwise, fades out
 * again after seconds_to_show. Opening the inventory forces an immediate fade-out with no timer. A
 * single stored coroutine handle makes each new show restart the countdown instead of stacking
 * timers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


/// <summary>
/// UI that appears when you receive a new object, after closing the inventory.
/// </summary>
public class SUIObjectReceived : MonoBehaviour
{
    [SerializeField]
    Image img_obj;
    [SerializeField]
    Image img_obj_outline;
    [SerializeField]
    Text txt_name_obj;

    Canvas canvas;
    bool fade_after;
    CanvasGroup canvas_group;

    [SerializeField]
    float seconds_to_show = 3; //seconds until we stop showing it

    IEnumerator rutine_fade_after; //rutine that controls when to fade out

    void Awake()
    {
        Singleton.Instance.UIObjectReceived = this;
        canvas = GetComponentInChildren<Canvas>(true);
        // Toggling on then off leaves the canvas inactive after its first activation.
        canvas.gameObject.SetActive(true);
        canvas.gameObject.SetActive(false);
        canvas_group = GetComponentInChildren<CanvasGroup>(true);
    }

    void Start()
    {
        Singleton.Instance.InventoryMenu.OnInventoryOpen.AddListener(InventoryOpen);
    }

    void InventoryOpen()
    {
        // Fades the popup out and passes false so no timer starts.
        Show(false, false);
    }

    //show the frame instantly or with fade
    public void Show(bool _value, bool _fade_after = true, ObjectAsset _obj = null)
    {
        if (_obj != null)
        {
            SetUIAsObj(_obj);
        }

        fade_after = _fade_after;

        if (_value)
        {         
            canvas.gameObject.SetActive(_value);
            canvas_group.alpha = 0;
            canvas_group.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 1, 0);
        }
        else
        {
            canvas_group.alpha = 1;
            canvas_group.GetComponent<AlphaTweens>().FromAlphatoTarget(1, 0, 1, 0, DeactivateCanvas);
        }

        // The timer also starts for hiding calls whenever _fade_after is true, because it is the
        // default. Only InventoryOpen passes false.
        if (fade_after)
        {
            if (rutine_fade_after != null)
            {
                // Stopping the earlier run means that with seconds_to_show at 3, a popup shown
                // twice one second apart fades out 3 seconds after the second show, not 2.
                StopCoroutine(rutine_fade_after);
            }
            rutine_fade_after = FadeAfterSeconds();
            StartCoroutine(rutine_fade_after);
        }
    }    

    public void SetUIAsObj(ObjectAsset _obj)
    {
        // SetImgIcon puts the same sprite on both the image and its outline.
        SetImgIcon(_obj.obj.object_icon);
        SetTextName(_obj.obj.name_object);
    }

    public void SetImgIcon(Sprite _sprite)
    {
        img_obj.sprite = _sprite;
        img_obj_outline.sprite = _sprite;
    }

    public void SetTextName(string _name)
    {
        txt_name_obj.text = _name;
    }

    void DeactivateCanvas()
    {
        canvas.gameObject.SetActive(false);
    }

    //fade out after a number of seconds
    IEnumerator FadeAfterSeconds()
    {
        yield return new WaitForSeconds(seconds_to_show);
        // Fades to alpha 0 from wherever the alpha currently is and deactivates the canvas in the
        // callback.
        canvas_group.GetComponent<AlphaTweens>().AlphaToTarget(0, 1, 0, DeactivateCanvas);
        yield break;
    }

}
