/*
 * Runs the appearance-choice step of the new-game flow, with three side-by-side options picked by
 * left/right plus A, or by mouse click. Entering fills the question text, pushes the input
 * receiver and fades the panel in. An answer sets the appearance and fades out to GoNextModule,
 * while back fades out to PreviousModule. is_answer_done and canceling stop input once either path
 * starts.
 */
using UnityEngine;

public class SMainMenuSelectCharacterModule : SBasicMainMenuModule
{
    [SerializeField]
    private SMainMenuNewGameFlow.MAIN_MENU_STATE my_type;

    //UI Link
    [SerializeField]
    private SUISelectCharacterModule module_ui;

    //Internal Logic
    private bool is_answer_done = false;

    private int index_actual_answer = 0;
    private bool canceling = false;
    /// <summary>
    /// Fixed at three, matching the female, male and nonbinary options.
    /// </summary>
    private int number_of_answers = 3;

    #region Module Methods

    public override void EnterModule()
    {
        canceling = false;
        is_answer_done = false;
        is_fully_showed = false;
        base.EnterModule();

        //Show logic UI
        SetUIQuestion();

        //Add Receiver Input
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        module_ui.ShowUI(ModuleShowed);

        //Select option
        index_actual_answer = -1;

        // A gamepad highlights the first card at once; otherwise -1 leaves nothing selected.
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
        {
            index_actual_answer = 0;
            module_ui.SelectButton(index_actual_answer);
        }

        //Activate Raycast for Buttons
        module_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        RefreshInput();

        // Show Back Button UI if is Hiddeen
        if (SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.CanvasLinked.GetComponentInChildren<CanvasGroup>().alpha == 0)
        {
            // Only an alpha of exactly 0 counts as hidden; a partly faded button is not restarted.
            SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.ShowUI();
        }
    }

    /// <summary>
    /// Answer path: cuts raycasts and fades out. FinishHideQuestions then pops the receiver and
    /// advances the flow.
    /// </summary>
    public override void EXitModule()
    {
        base.EXitModule();

        //Close UI and continue
        module_ui.HideUI(FinishHideQuestions);

        // Deactivate Raycast for Buttons
        module_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    private void FinishHideQuestions()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        SMainMenuSingleton.Instance.MainMenuNewGameLogic.GoNextModule();
    }

    #endregion
    /// <summary>
    /// Mouse mode enables raycasts and the cursor. It also clears both the EventSystem selection
    /// and every card's highlight animation, so only hover drives the cards. Other modes disable
    /// raycasts and highlight card 0.
    /// </summary>
    public override void RefreshInput()
    {
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
        {
            //Add Raycast for Buttons
            module_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;

            // Active Cursor and selection
            Singleton.Instance.CursorManager.CursorActive = true;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            module_ui.UnselectActual();
        }
        else
        {
            //Deactivate Raycast for Buttons
            module_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;

            index_actual_answer = 0;
            module_ui.SelectButton(index_actual_answer);
        }

        base.RefreshInput();
    }

    #region Input Methods

    /// <summary>
    /// Left moves toward index 0 and right toward 2, clamped at both ends. SelectButton also plays
    /// the card's highlight animation.
    /// </summary>
    public void OnInputLeftDown()
    {
        if (index_actual_answer - 1 >= 0)
        {
            index_actual_answer -= 1;
        }

        module_ui.SelectButton(index_actual_answer);
        AkSoundEngine.PostEvent("EMenuButtonChangeDown", gameObject);
    }

    public void OnInputRightDown()
    {
        if (index_actual_answer + 1 < number_of_answers)
        {
            index_actual_answer += 1;
        }

        module_ui.SelectButton(index_actual_answer);
        AkSoundEngine.PostEvent("EMenuButtonChangeUp", gameObject);
    }


    public void OnInputButtonADown()
    {
        if (!is_fully_showed)
            return;

        if (!is_answer_done && !canceling)
        {
            ReceiveAnswer(index_actual_answer);
        }
    }

    public override void OnInputCancelDown()
    {
        BackInput();
    }

    public override void OnInputExitDown()
    {
        BackInput();
    }

    /// <summary>
    /// Starts the fade-out toward ReturnToPrevious and sets canceling, so answers and repeated back
    /// presses are ignored meanwhile.
    /// </summary>
    private void BackInput()
    {
        if (!is_fully_showed)
            return;

        if (!is_answer_done && !canceling)
        {
            //Hide UI
            module_ui.HideUI(ReturnToPrevious);
            canceling = true;

            // Deactivate Raycast for Buttons
            module_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        }

    }

    private void ReturnToPrevious()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        PreviousModule();
    }
    #endregion

    #region Question & Answers Methods

    /// <summary>
    /// Mouse clicks arrive here through the flow's ClickOnAnswer and are guarded like the A button.
    /// </summary>
    public void ReceiveAnswersFromClick(int _index_answer)
    {
        if (!is_fully_showed)
            return;

        if (!is_answer_done && !canceling)
        {
            ReceiveAnswer(_index_answer);
        }
    }

    /// <summary>
    /// Index 0 sets a female appearance, 1 a male one and 2 a nonbinary one, then EXitModule
    /// continues the flow. is_answer_done is set first so input during the fade-out is dropped.
    /// </summary>
    private void ReceiveAnswer(int _num_answer)
    {
        is_answer_done = true;

        AkSoundEngine.PostEvent("EMenuClick", gameObject);

        Debug.Log("Answer received " + _num_answer);

        //Logic with answer
        if (_num_answer == 2)
        {
            Singleton.Instance.CharacterSelection.SetAppearence(SCharacterSelection.GENDER.NONBINARY);
        }
        if (_num_answer == 1)
        {
            Singleton.Instance.CharacterSelection.SetAppearence(SCharacterSelection.GENDER.MALE);
        }
        if (_num_answer == 0)
        {
            Singleton.Instance.CharacterSelection.SetAppearence(SCharacterSelection.GENDER.FEMALE);
        }

        //Basic EXit
        EXitModule();
    }

    /// <summary>
    /// Only the question field is filled, from key Q6_APPEARENCE in menu_questions.
    /// </summary>
    private void SetUIQuestion()
    {
        SQAManager.QAStruct qaStruct = new SQAManager.QAStruct();

        string text_idx = "Q6_APPEARENCE";
        string csv_type = "menu_questions";
        qaStruct.question = Singleton.Instance.TextManager.GetText(csv_type, text_idx, "question");

        //Set UI questions
        module_ui.SetQuestionUI(qaStruct);
    }

    #endregion
}
