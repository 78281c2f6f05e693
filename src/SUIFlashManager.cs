/*
 * DoFlash stores the hide duration, the delay and both callbacks in fields, then chains two alpha
 * tweens on the panel: 0 to 1 over the show time, then 1 to 0 after the delay. Only one flash is
 * tracked at a time; a new DoFlash overwrites the stored values.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fades a full screen panel to white and back,
/// calling back when the screen is all white and when the flash has ended.
/// </summary>
public class SUIFlashManager : MonoBehaviour
{

    [SerializeField] private GameObject canvas_go;
    private AlphaTweens flash_panel;
    private float temp_hide_flash_duration = 0f;
    private float temp_delay_flash_duration = 0f;

    UnityAction callback;
    UnityAction callback_all_white;

    private void Awake()
    {
        Singleton.Instance.FlashManager = this;//Singleton
    }
    void Start()
    {
        // The panel is found once, before the canvas is deactivated, so DoFlash must not be called
        // before Start.
        flash_panel = canvas_go.GetComponentInChildren<AlphaTweens>();
        canvas_go.SetActive(false);
        flash_panel.GetComponent<CanvasGroup>().alpha = 0.0f;
    }

    public void DoFlash(float _show_duration, float _delay, float _hide_flash_duration, UnityAction _callback = null,UnityAction _callback_when_all_is_white = null)
    {
        canvas_go.SetActive(true);
        flash_panel.GetComponent<CanvasGroup>().alpha = 0.0f;
        temp_hide_flash_duration = _hide_flash_duration;
        temp_delay_flash_duration =  _delay;
        callback = _callback;
        callback_all_white = _callback_when_all_is_white;
        ShowFlash(_show_duration);
    }

    void ShowFlash(float _show_duration)
    {
        flash_panel.FromAlphatoTarget(0.0f, 1.0f, _show_duration, 0.0f, HideFlash);
    }
    void HideFlash()
    {
        if(callback_all_white != null)
        {
            callback_all_white();
        }
        flash_panel.FromAlphatoTarget(1.0f, 0.0f, temp_hide_flash_duration, temp_delay_flash_duration,FlashEnded);
    }

    void FlashEnded()
    {
        temp_hide_flash_duration = 0.0f;
        temp_delay_flash_duration = 0.0f;
        // The callback is copied and both fields are cleared before it is invoked, so an ended
        // callback that starts a new DoFlash keeps its new callbacks.
        UnityAction ended = callback;
        if(callback != null)
        {
            callback = null;
        }
        if(callback_all_white != null)
        {
            callback_all_white = null;
        }
        if(ended != null)
        {
            ended();
        }
    }
}
