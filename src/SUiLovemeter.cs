/*
 * Animates a love meter mark: each change reported by the decision manager starts a one-second
 * move of the mark along the bar, while its text counts toward the new value. A change that
 * arrives while the object is inactive is stored and played on the next OnEnable. Two debug
 * methods parse an input field and send that value, positive or negated, to the decision manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SUiLovemeter : MonoBehaviour
{
    [SerializeField]
    private Image love_meter_mark;
    private IEnumerator my_cor;
    private float speed = 1;
    private float coroutine_time = 1;
    float mark_x_pos;
    [SerializeField]
    Text love_meter_mark_text;
    float current_love_mark_value;
    float debug_value;
    bool has_to_refresh_mark;

    [SerializeField]
    GameObject panel_bar;
    [SerializeField]
    GameObject panel_button;

    void Start()
    {
        Singleton.Instance.DecisionManager.OnLoveMeterChange.AddListener(MoveLoveMeterMark);
    }

    void Update()
    {

    }
    void OnEnable()
    {
        if (has_to_refresh_mark)
        {
            has_to_refresh_mark = false;
            // Replays the move held back while the object was inactive, since Unity cannot start
            // coroutines on an inactive object.
            if (my_cor != null)
            {
                StartCoroutine(my_cor);
            }
        }
    }
    void MoveLoveMeterMark(float _v)
    {
        if (my_cor != null)
        {
            // Stops the previous move so that only one coroutine writes the mark; the new move
            // starts from wherever the old one left the mark and the value.
            StopCoroutine(my_cor);
        }
        my_cor = MoveMark(_v);
        // The target x comes from the line through (-100, -128) and (100, 128), evaluated at _v.
        mark_x_pos = TGScriptUtils.LinearFormula(new Vector2(-100,-128), new Vector2(100, 128), _v);
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(my_cor);
        }
        else
        {
            has_to_refresh_mark = true;
        }
    }

    IEnumerator MoveMark(float _target)
    {
        float initial_value = current_love_mark_value;
        float initial_mark_pos = love_meter_mark.rectTransform.anchoredPosition.x;
        float current_value = initial_value;
        float current_mark_pos = initial_mark_pos;

        float time_passed = 0;
        while (true)
        {
            // With speed and coroutine_time both 1, time_passed goes from 0 to 1 in about one
            // second, so halfway through the mark sits midway between its start and its target.
            time_passed += Time.deltaTime / speed;
            current_value = Mathf.Lerp(initial_value, _target, time_passed);
            current_mark_pos = Mathf.Lerp(initial_mark_pos, mark_x_pos, time_passed);
            current_love_mark_value = current_value;
            love_meter_mark_text.text = string.Empty;
            love_meter_mark_text.text = current_value.ToString();

            love_meter_mark.rectTransform.anchoredPosition = new Vector3(current_mark_pos, love_meter_mark.rectTransform.anchoredPosition.y);
            yield return null;
            // The end check runs after the yield, so the final step snaps the mark exactly to
            // mark_x_pos while the text keeps the last lerped value.
            if (time_passed >= coroutine_time)
            {
                love_meter_mark_text.text = current_value.ToString();
                love_meter_mark.rectTransform.anchoredPosition = new Vector3(mark_x_pos, love_meter_mark.rectTransform.anchoredPosition.y);
                current_love_mark_value = current_value;
                break;
            }
        }
    }

    public void DecisionManagerDebugPlus(InputField _s)
    {

        // Unparsable text leaves debug_value at 0, because float.TryParse sets its out value to 0
        // on failure, so 0 is sent.
        float.TryParse(_s.text, out debug_value);
        Singleton.Instance.DecisionManager.ManageDecision(debug_value);
    }

    public void DecisionManagerDebugMinus(InputField _s)
    {
        float.TryParse(_s.text, out debug_value);
        Singleton.Instance.DecisionManager.ManageDecision(-debug_value);
    }
}
