/*
 * Appearance-choice panel that fades its canvas in and out and keeps each option's highlight
 * animation in step with the selected button. The canvas starts deactivated and is activated on
 * show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SUISelectCharacterModule : MonoBehaviour
{

    private Canvas canvas_questions;

    [SerializeField]
    private Text text_question;
    [SerializeField]
    private GameObject panel_group;

    private AlphaTweens alpha_panel;

    [SerializeField]
    private List<Button> list_buttons = new List<Button>();

    public Canvas CanvasLinked => canvas_questions;

    #region Unity Methods

    void Awake()
    {
        if (panel_group != null)
        {
            alpha_panel = panel_group.GetComponent<AlphaTweens>();
        }

        // Found including inactive children, then hidden so the panel stays off until ShowUI.
        canvas_questions = GetComponentInChildren<Canvas>(true);
        canvas_questions.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion

    #region Show and Hide UI Methods

    public void ShowUI(UnityEngine.Events.UnityAction _callback = null)
    {
        canvas_questions.gameObject.SetActive(true);
        alpha_panel.FromAlphatoTarget(0f, 1f, 1f, 0f, _callback);
    }

    public void HideUI(UnityEngine.Events.UnityAction _callback = null)
    {
        alpha_panel.FromAlphatoTarget(1f, 0f, 1f, 0f, _callback);
    }

    /// <summary>
    /// Clears the highlight animation on every option; used when switching to mouse so hover alone
    /// drives it.
    /// </summary>
    public void UnselectActual()
    {
        for(int i = 0; i < list_buttons.Count; i++)
        {
            list_buttons[i].transform.GetComponentInChildren<SUICharacterSelectAnimController>(true).ResetAnimation();
        }
    }

    /// <summary>
    /// Focuses the button and plays the highlight on it alone; selecting 1 of three starts option
    /// 1's animation and resets 0 and 2. Each button needs an SUICharacterSelectAnimController on
    /// itself or its children.
    /// </summary>
    public void SelectButton(int _index_select)
    {
        UnityEngine.UI.Selectable selected = list_buttons[_index_select];
        selected.Select();

        for (int i = 0; i < list_buttons.Count; i++)
        {
            if(i == _index_select)
            {
                list_buttons[i].transform.GetComponentInChildren<SUICharacterSelectAnimController>(true).DoAnimation();
            }
            else
            {
                list_buttons[i].transform.GetComponentInChildren<SUICharacterSelectAnimController>(true).ResetAnimation();
            }
        }
    }

    /// <summary>
    /// Only the question text is shown; the struct's answer fields are not used.
    /// </summary>
    public void SetQuestionUI(SQAManager.QAStruct _qa_struct)
    {
        text_question.text = _qa_struct.question;
    }

    #endregion
}
