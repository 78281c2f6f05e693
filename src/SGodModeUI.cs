/*
 * On-screen side of the god mode tools. It shows FPS and elapsed time, and lays out a fixed column
 * of command buttons cloned from one prefab. It can also show a temporary column of choice buttons
 * that report a clicked index back to a caller's callback. Awake registers the component in
 * Singleton so SGodModeManager can find it. The choice column always ends with an exit button
 * whose index equals the number of choices. clear_after_click decides whether picking a choice
 * closes the column.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class SGodModeUI : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab_button;

    /// <summary>
    /// Set at the end of CreateButtonsSpawnObjects and called by SendIndexSelectedToGodMode with
    /// the clicked index.
    /// </summary>
    private UnityEngine.Events.UnityAction<int> action_in_god_mode;

    private List<SGodModeButton> list_regular_buttons = new List<SGodModeButton>();
    /// <summary>
    /// The choice buttons currently shown, exit button last, kept so they can be destroyed
    /// together.
    /// </summary>
    private List<GameObject> list_buttons_spawn_objects = new List<GameObject>();
    private List<UnityEngine.Object> list_objects_spawn = new List<UnityEngine.Object>();

    // Use this for initialization
    private void Awake()
    {
        Singleton.Instance.GodModeUI = this;
    }

    [SerializeField]
    private Text text_fps;
    private string string_pre_fps = "FPS = ";
    /// <summary>
    /// When false, ClearSpawnButtons does nothing, which keeps a choice column open after clicks.
    /// </summary>
    private bool clear_after_click = false;

    [SerializeField]
    private Text text_timer;
    private string string_timer = "Time in game = ";
    private string points = ":";

    private float sec;
    private float minute;
    private float hour;

    [SerializeField]
    private Text text_hl;

    [SerializeField]
    private Text text_vl;

    [SerializeField]
    private Text text_hr;

    [SerializeField]
    private Text text_vr;

    /// <summary>
    /// Reused on every call to build the timer string.
    /// </summary>
    private StringBuilder str_builder = new StringBuilder();

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void UpdateFPS(float _fps)
    {
        if (text_fps != null)
        {
            text_fps.text = string_pre_fps + _fps;
        }
    }

    public void UpdateTimeCounter(float _time)
    {
        if (text_timer != null)
        {
            // Example: _time 3725.47 gives sec 5.47, rounded to 5.5; minute 62.09, taken mod 60
            // and floored to 2; hour 1.03, floored to 1. The result reads "Time in game =
            // 1:2:5.5", with no zero padding.
            sec = _time % 60;
            minute = _time / 60;
            hour = _time / 3600;
            sec = Mathf.Round(sec * 10) / 10;
            minute = Mathf.Floor(minute %= 60);
            hour = Mathf.Floor(hour);
            // Empties the reused builder before this frame's text is appended.
            str_builder.Length = 0;
            str_builder.Capacity = 0;
            str_builder.Append(string_timer);
            str_builder.Append(hour);
            str_builder.Append(points);
            str_builder.Append(minute);
            str_builder.Append(points);
            str_builder.Append(sec);
            text_timer.text = str_builder.ToString();
        }
    }

    public void AddRegularButtons(List<SGodModeButton> _buttons)
    {
        list_regular_buttons.Clear();
        list_regular_buttons.AddRange(_buttons);
        CreateButtons();
    }

    public void ShowGodModeUI(bool _value)
    {
        // Includes inactive canvases so that hidden ones can be shown again, and shows or hides
        // the cursor to match.
        Canvas[] list = GetComponentsInChildren<Canvas>(true);

        foreach (Canvas temp in list)
        {
            temp.gameObject.SetActive(_value);
        }

        Singleton.Instance.CursorManager.CursorActive = _value;
    }

    private void CreateButtons()
    {
        RectTransform rect = prefab_button.GetComponent<RectTransform>();
        for (int a = 0; a < list_regular_buttons.Count; a++)
        {
            GameObject new_button = Instantiate(prefab_button);
            new_button.transform.SetParent(prefab_button.transform.parent);
            new_button.AddComponent<SGodModeButton>();
            // The clone copies the data of the SGodModeButton built by the manager for the same
            // index.
            new_button.GetComponent<SGodModeButton>().SetAsOther(list_regular_buttons[a]);

            Vector3 vector_inc = Vector3.zero;
            // Each button sits one height plus a quarter below the previous one; with a height of
            // 40, the steps are 0, 50, 100 and so on.
            vector_inc.y = a * (rect.sizeDelta.y + (rect.sizeDelta.y / 4));
            new_button.GetComponent<RectTransform>().anchoredPosition3D = prefab_button.GetComponent<RectTransform>().anchoredPosition3D - vector_inc;
            new_button.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        // The template is hidden only after cloning, so the regular buttons are created active.
        prefab_button.SetActive(false);
    }

    public void CreateButtonsSpawnObjects(List<UnityEngine.Object> _list_objects, UnityEngine.Events.UnityAction<int> _action_god_mode, bool _clear_after_click = true)
    {
        // Clearing is forced on, so the previous column is removed even if it was opened as
        // sticky; only then is the requested mode stored.
        clear_after_click = true;
        ClearSpawnButtons();
        clear_after_click = _clear_after_click;

        list_objects_spawn = _list_objects;
        RectTransform rect = prefab_button.GetComponent<RectTransform>();
        for (int a = 0; a < _list_objects.Count; a++)
        {
            GameObject new_button = Instantiate(prefab_button);
            new_button.transform.SetParent(prefab_button.transform.parent);
            // The prefab may already be inactive after CreateButtons, so each clone is switched on
            // explicitly.
            new_button.SetActive(true);
            new_button.AddComponent<SGodModeButtonSpawn>();
            new_button.GetComponent<SGodModeButtonSpawn>().Initialize(a, SendIndexSelectedToGodMode, list_objects_spawn[a].name);

            Vector3 vector_inc = Vector3.zero;
            vector_inc.y = a * (rect.sizeDelta.y + (rect.sizeDelta.y / 4));
            // The choice column is shifted left by one width plus a tenth; with a width of 160,
            // that is 176 units.
            vector_inc.x = -(rect.sizeDelta.x + (rect.sizeDelta.x / 10));

            new_button.GetComponent<RectTransform>().localScale = Vector3.one;
            new_button.GetComponent<RectTransform>().anchoredPosition3D = prefab_button.GetComponent<RectTransform>().anchoredPosition3D - vector_inc;
            list_buttons_spawn_objects.Add(new_button);
        }

        // Exit button with index equal to the number of choices; for 3 choices it gets index 3 and
        // sits in the fourth row.
        GameObject exit_button = Instantiate(prefab_button);
        exit_button.transform.SetParent(prefab_button.transform.parent);
        exit_button.SetActive(true);
        exit_button.AddComponent<SGodModeButtonSpawn>();
        exit_button.GetComponent<SGodModeButtonSpawn>().Initialize(list_buttons_spawn_objects.Count, SendIndexSelectedToGodMode, "X");
        Vector3 vector_inci = Vector3.zero;
        vector_inci.y = list_buttons_spawn_objects.Count * (rect.sizeDelta.y + (rect.sizeDelta.y / 4));
        vector_inci.x = -(rect.sizeDelta.x + (rect.sizeDelta.x / 10));

        exit_button.GetComponent<RectTransform>().localScale = Vector3.one;
        exit_button.GetComponent<RectTransform>().anchoredPosition3D = prefab_button.GetComponent<RectTransform>().anchoredPosition3D - vector_inci;
        list_buttons_spawn_objects.Add(exit_button);

        action_in_god_mode = _action_god_mode;
    }

    public void SendIndexSelectedToGodMode(int _index)
    {
        // With 3 choices the list holds 4 buttons, so indexes 0 to 2 call the action and index 3
        // (exit) forces clearing on and closes the column.
        if (_index < list_buttons_spawn_objects.Count - 1)//Because exit button is betwen the list
        {
            action_in_god_mode(_index);
            ClearSpawnButtons();
        }
        else
        {
            clear_after_click = true;
            ClearSpawnButtons();
        }
    }

    private void ClearSpawnButtons()
    {
        // Sticky columns survive choice clicks here; only the exit button or a new column clears
        // them.
        if (clear_after_click == false)
        {
            return;
        }
        if (list_buttons_spawn_objects.Count > 0)
        {
            for (int a = 0; a < list_buttons_spawn_objects.Count; a++)
            {
                Destroy(list_buttons_spawn_objects[a].gameObject);
            }
        }
        list_buttons_spawn_objects.Clear();
    }
}
