/*
 * Shared questions panel used by every question module. It registers itself in the singleton,
 * holds a list of answer buttons with their texts, and fades its canvas in and out. Modules set
 * the visible button count and the texts, then show the panel and drive selection by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SUIQuestionsMainMenu : MonoBehaviour {

    private Canvas canvas_questions;

    [SerializeField]
    private Text text_question;
    [SerializeField]
    private GameObject panel_group;

    private AlphaTweens alpha_panel;

    [SerializeField]
    private List<Button> list_buttons = new List<Button>();
    /// <summary>
    /// Filled in SetButtons from each button's own Text component, so index i matches
    /// list_buttons[i].
    /// </summary>
    private List<Text> list_buttons_text = new List<Text>();

    public Canvas CanvasLinked => canvas_questions;

    #region Unity Methods
    void Awake()
    {
        SMainMenuSingleton.Instance.UIQuestions = this;

        SetButtons();

        if (panel_group != null)
        {
            alpha_panel = panel_group.GetComponent<AlphaTweens>();
        }

        canvas_questions = GetComponentInChildren<Canvas>(true);
        canvas_questions.gameObject.SetActive(false);
    }
    #endregion

    #region Show and Hide UI Methods

    /// <summary>
    /// Activates the canvas before fading so the panel can become visible.
    /// </summary>
    public void ShowQuestions(UnityEngine.Events.UnityAction _callback = null, bool _is_lover = false)
    {
        canvas_questions.gameObject.SetActive(true);
        alpha_panel.FromAlphatoTarget(0f, 1f, 1f, 0f, _callback);
    }

    public void HideQuestions(UnityEngine.Events.UnityAction _callback = null)
    {
        alpha_panel.FromAlphatoTarget(1f, 0f, 1f, 0f, _callback);
    }

    /// <summary>
    /// Shows the first _num_answers buttons and hides the rest; with four buttons and a count of 3,
    /// index 3 is hidden.
    /// </summary>
    public void SetNumberOfAnswers(int _num_answers)
    {
        for(int i = 0; i < list_buttons.Count; i++)
        {
            if (i < _num_answers)
            {
                list_buttons[i].gameObject.SetActive(true);
            }
            else
            {
                list_buttons[i].gameObject.SetActive(false);
            }
        }
    }

    private void ResetNumberAnswers()
    {
        SetNumberOfAnswers(3);
    }

    private void SetButtons()
    {
        for(int i = 0; i< list_buttons.Count; i++)
        {
            Text button_text = list_buttons[i].GetComponent<Text>();
            list_buttons_text.Add(button_text);
        }

    }

    /// <summary>
    /// The index must be within list_buttons. Select moves the EventSystem focus for gamepad
    /// navigation.
    /// </summary>
    public void SelectButton(int _index_select)
    {
        UnityEngine.UI.Selectable selected = list_buttons[_index_select];
        selected.Select();
    }

    /// <summary>
    /// Needs at least three text entries, plus a fourth when _is_lover is set. That fourth text is
    /// read straight from the lover question's answer4 entry.
    /// </summary>
    public void SetQuestionUI(SQAManager.QAStruct _qa_struct, bool _is_lover = false)
    {
        text_question.text = _qa_struct.question;
        list_buttons_text[0].text = _qa_struct.answer1;
        list_buttons_text[1].text = _qa_struct.answer2;
        list_buttons_text[2].text = _qa_struct.answer3;

        if (_is_lover)
        {
            list_buttons_text[3].text = Singleton.Instance.TextManager.GetText("menu_questions", "Q2_SEXUAL_ORIENTATION", "answer4"); ;
        }
    }

    #endregion
}
