/*
 * Runs one multiple-choice question step of the new-game flow, with my_type choosing the gender,
 * lover or branch question. Entering fills and fades in the shared questions UI, pushes this
 * object as input receiver and preselects the first answer on gamepad. An answer from keyboard,
 * gamepad or mouse records the choice in the character or branch manager and fades the UI out.
 * Once hidden, it pops the receiver and moves to the next module. Back input fades out toward the
 * previous module instead. is_answer_done and canceling lock out further input once either path
 * has started.
 */
using System.Collections.Generic;
using UnityEngine;

public class SMainMenuQuestionsModule : SBasicMainMenuModule
{
    /// <summary>
    /// Selects which question this instance asks; set per instance in the inspector.
    /// </summary>
    [SerializeField]
    private SMainMenuNewGameFlow.MAIN_MENU_STATE my_type;

    //UI Link
    private SUIQuestionsMainMenu questions_ui = null;

    //Internal Logic
    private bool is_answer_done = false;

    /// <summary>
    /// Visible answer count set by ShowQuestionsUIAsType; it bounds the up/down selection.
    /// </summary>
    private int number_of_answers = 0;
    /// <summary>
    /// Currently highlighted answer; -1 means nothing is selected, as in mouse mode after entering.
    /// </summary>
    private int index_actual_answer = 0;
    /// <summary>
    /// Set when back input starts the fade-out, so answers are ignored until the module is entered
    /// again.
    /// </summary>
    private bool canceling = false;

    private void Start()
    {
        // The questions UI registers itself in the singleton during its own Awake, so it is read
        // here in Start, after every Awake has run.
        questions_ui = SMainMenuSingleton.Instance.UIQuestions;
    }

    #region Module Methods

    public override void EnterModule()
    {
        // The flags are reset first because the same module object is entered again when the
        // player goes back to it.
        is_fully_showed = false;
        canceling = false;
        is_answer_done = false;
        base.EnterModule();

        //Show logic UI
        ShowQuestionsUIAsType();

        //Add Receiver Input
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        // ModuleShowed is passed as the fade-in callback; the input handlers wait on
        // is_fully_showed.
        questions_ui.ShowQuestions(ModuleShowed);

        //Select option
        index_actual_answer = -1;

        // With a gamepad the first answer is highlighted at once; with a mouse nothing is
        // preselected.
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
        {
            index_actual_answer = 0;
            questions_ui.SelectButton(index_actual_answer);
        }

        //Activate Raycast for Buttons
        questions_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        // RefreshInput re-applies the raycaster for the current input type. On anything but mouse,
        // it also forces the selection back to answer 0.
        RefreshInput();


        // The back button is shown from the lover question on and hidden on the gender question,
        // matching BackInput, which refuses to go back from gender. If the canvas is hidden, it is
        // shown only for lover. If it is partly faded in, it finishes showing for lover. If it is
        // fully shown, it is hidden for gender.
        Canvas back_button_canvas = SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.CanvasLinked;
        
        if(!back_button_canvas.isActiveAndEnabled)
        {
            if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
            {
                SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.ShowUI();
            }
        }
        else if(back_button_canvas.GetComponentInChildren<CanvasGroup>().alpha < 1f && my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
        {
            SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.ShowUI();
        }
        else if(back_button_canvas.GetComponentInChildren<CanvasGroup>().alpha == 1f && my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER)
        {
            SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.HideUI();
        }
    }

    /// <summary>
    /// Answer path: fades the questions out and continues in FinishHideQuestions. Raycasts are cut
    /// at once so no further click lands during the fade.
    /// </summary>
    public override void EXitModule()
    {
        base.EXitModule();

        // Hide UI Questions
        questions_ui.HideQuestions(FinishHideQuestions);

        // Deactivate Raycast for Buttons
        questions_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    #endregion

    /// <summary>
    /// Mouse mode turns UI raycasting on for clicks. Other modes turn it off and put the highlight
    /// on answer 0, so a switch to gamepad resumes at the top.
    /// </summary>
    public override void RefreshInput()
    {
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
        {
            questions_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        }
        else
        {
            questions_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;

            index_actual_answer = 0;
            questions_ui.SelectButton(index_actual_answer);
        }

        base.RefreshInput();
    }

    /// <summary>
    /// Runs after the fade-out. The receiver pushed in EnterModule is popped before the next module
    /// enters and pushes its own.
    /// </summary>
    private void FinishHideQuestions()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        SMainMenuSingleton.Instance.MainMenuNewGameLogic.GoNextModule();
    }

    #region Question UI

    /// <summary>
    /// Activates the first N answer buttons for the question type, then fills the texts; for
    /// example, lover sets 4 so the extra button shows. Types not listed leave number_of_answers
    /// unchanged.
    /// </summary>
    public void ShowQuestionsUIAsType()
    {
        switch (my_type)
        {
            case SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER:
                number_of_answers = 3;
                questions_ui.SetNumberOfAnswers(number_of_answers);
                break;
            case SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER:
                number_of_answers = 4;
                questions_ui.SetNumberOfAnswers(number_of_answers);
                break;
            case SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_BRANCH:
                number_of_answers = 3;
                questions_ui.SetNumberOfAnswers(number_of_answers);
                break;
        }

        SetUIQuestions(my_type);
    }
    #endregion

    #region Input Methods

    /// <summary>
    /// Moves the highlight down, stopping at the last visible answer; with 3 answers, index 2 stays
    /// at 2.
    /// </summary>
    public void OnInputDownDown()
    {
        if (index_actual_answer + 1 < number_of_answers)
        {
            index_actual_answer += 1;
        }

        questions_ui.SelectButton(index_actual_answer);

        AkSoundEngine.PostEvent("EMenuButtonChangeDown", gameObject);
    }

    /// <summary>
    /// Moves the highlight up, stopping at 0.
    /// </summary>
    public void OnInputUpDown()
    {
        if (index_actual_answer - 1 >= 0)
        {
            index_actual_answer -= 1;
        }

        questions_ui.SelectButton(index_actual_answer);

        AkSoundEngine.PostEvent("EMenuButtonChangeUp", gameObject);
    }

    public void OnInputButtonADown()
    {
        if (!is_fully_showed)
            return;

        // On the lover question, the fourth option is submitted as the third, so both record
        // NONBINARY.
        if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
            if(index_actual_answer == 3)
            {
                index_actual_answer = 2;
            }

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

    private void BackInput()
    {
        //If its gender avoid going back
        if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER)
            return;

        // Back is ignored during the fade-in, and also once an answer or a cancel is already under
        // way.
        if (!is_fully_showed)
            return;

        // Only base.EXitModule runs here, not this class's override, so the fade-out ends in
        // ReturnToPrevious rather than GoNextModule.
        if (!is_answer_done && !canceling)
        {
            //Basic EXit
            base.EXitModule();

            //Hide UI
            questions_ui.HideQuestions(ReturnToPrevious);

            // Deactivate Raycast for Buttons
            questions_ui.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;

            // Blocks answers and further back presses while the fade-out runs.
            canceling = true;

            //Hide the Back button
            if(!SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.CanvasLinked)
            {
                SMainMenuSingleton.Instance.MainMenuNewGameLogic.BackButtonUI.HideUI();
            }
        }
        
    }

    /// <summary>
    /// Pops this module's input receiver before stepping back, mirroring FinishHideQuestions.
    /// </summary>
    private void ReturnToPrevious()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        PreviousModule();
    }
    #endregion

    #region Question & Answers Methods

    /// <summary>
    /// Entry point for mouse clicks routed through the flow's ClickOnAnswer, with the same guards
    /// as the A button but using the clicked index.
    /// </summary>
    public void ReceiveAnswersFromClick(int _index_answer)
    {
        if (!is_fully_showed)
            return;

        if(!is_answer_done && !canceling)
        {
            ReceiveAnswer(_index_answer);
        }
    }

    /// <summary>
    /// The answer is marked done first, so a second press during the fade-out is ignored. Answers
    /// map by index. For gender and lover, 0 is female, 1 is male and 2 is nonbinary. For branch, 0
    /// is heartbroken, 1 is couple and 2 is solo. The analytics gender starts as MALE and is
    /// replaced only by a matching index.
    /// </summary>
    private void ReceiveAnswer(int _num_answer)
    {
        is_answer_done = true;

        AkSoundEngine.PostEvent("EMenuClick", gameObject);

        Debug.Log("Answer received " + _num_answer);

        SCharacterSelection.GENDER gender = SCharacterSelection.GENDER.MALE;

        //Logic with answer
        if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER)
        {
            if (_num_answer == 2)
            {
                Singleton.Instance.CharacterSelection.SetSailorGender(SCharacterSelection.GENDER.NONBINARY);
                gender = SCharacterSelection.GENDER.NONBINARY;
            }
            if (_num_answer == 1)
            {
                Singleton.Instance.CharacterSelection.SetSailorGender(SCharacterSelection.GENDER.MALE);
                gender = SCharacterSelection.GENDER.MALE;
            }
            if (_num_answer == 0)
            {
                Singleton.Instance.CharacterSelection.SetSailorGender(SCharacterSelection.GENDER.FEMALE);
                gender = SCharacterSelection.GENDER.FEMALE;
            }

            Singleton.Instance.AnalyticsManager.SendCustomEvent("SailorGenderSelected", new Dictionary<string, object> 
                            { { "Gender", gender } });
        }
        else if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
        {
            if (_num_answer == 2)
            {
                Singleton.Instance.CharacterSelection.SetLoveGender(SCharacterSelection.GENDER.NONBINARY, false);
                gender = SCharacterSelection.GENDER.NONBINARY;
            }
            if (_num_answer == 1)
            {
                Singleton.Instance.CharacterSelection.SetLoveGender(SCharacterSelection.GENDER.MALE, false);
                gender = SCharacterSelection.GENDER.MALE;
            }
            if (_num_answer == 0)
            {
                Singleton.Instance.CharacterSelection.SetLoveGender(SCharacterSelection.GENDER.FEMALE, false);
                gender = SCharacterSelection.GENDER.FEMALE;
            }

            Singleton.Instance.AnalyticsManager.SendCustomEvent("LoverGenderSelected", new Dictionary<string, object>
                            { { "Gender", gender } });
        }
        else if(my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_BRANCH)
        {
            if (_num_answer == 0)
            {
                Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.HEARTBROKEN);
            }

            if (_num_answer == 1)
            {
                Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.COUPLE);
            }

            if (_num_answer == 2)
            {
                Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.SOLO);
            }
        }

        //Basic EXit
        EXitModule();
    }

    /// <summary>
    /// Gender and lover texts come from the text manager's menu_questions table, looked up by
    /// question key and column name. The branch question is set from fixed English strings instead.
    /// The lover flag makes the UI also fill the fourth answer.
    /// </summary>
    private void SetUIQuestions(SMainMenuNewGameFlow.MAIN_MENU_STATE _state)
    {
        bool branch_flow = false;
        SQAManager.QAStruct qaStruct = new SQAManager.QAStruct();
        string text_idx = string.Empty;
        string csv_type = "menu_questions";

        //Set Text Indexs
        if (_state == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_GENDER)
        {
            //Gender
            text_idx = "Q1_GENDER";
        }
        else if (_state == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
        {
            //Gender love
            text_idx = "Q2_SEXUAL_ORIENTATION";
        }
        else if (_state == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_BRANCH)
        {
            //Set Indexes
            branch_flow = true;
            text_idx = "Q5_BRANCH";
            qaStruct.question = "Confess, sailor. In which way does love wrap your existence?";
            qaStruct.answer1 = "I had love, but not anymore.";
            qaStruct.answer2 = "I currently share my life with someone.";
            qaStruct.answer3 = "I've never had love, never shared it in a couple.";
        }

        if(!branch_flow)
        {
            qaStruct.question = Singleton.Instance.TextManager.GetText(csv_type, text_idx, "question");
            qaStruct.answer1 = Singleton.Instance.TextManager.GetText(csv_type, text_idx, "answer1");
            qaStruct.answer2 = Singleton.Instance.TextManager.GetText(csv_type, text_idx, "answer2");
            qaStruct.answer3 = Singleton.Instance.TextManager.GetText(csv_type, text_idx, "answer3");
        }

        if (my_type == SMainMenuNewGameFlow.MAIN_MENU_STATE.QA_LOVER)
        {
            SMainMenuSingleton.Instance.UIQuestions.SetQuestionUI(qaStruct, true);
        }
        else
        {
            SMainMenuSingleton.Instance.UIQuestions.SetQuestionUI(qaStruct, false);
        }
    }
    #endregion
}
