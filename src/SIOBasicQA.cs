using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for question-and-answer interactables. It registers with the SQASpotHandler found among its
/// parent's children, and subclasses fill in the struct, the camera and the character behaviour.
/// </summary>
public class SIOBasicQA : IOBasicObject
{
    protected SQAManager.QAStruct my_qa_structure;
    public UnityEvent OnQAAnswered = new UnityEvent();

    protected SQASpotHandler qa_spot_handle;
    public SQASpotHandler QASpotHandle
    {
        get
        {
            return qa_spot_handle;
        }
    }

    protected bool are_questions_answered;
    protected bool can_tweet;

    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.TALK; } }

    public override void Start()
    {
        base.Start();
        // The lookup is done on the parent's children so that sibling objects can share the
        // handler; if none is found, qa_spot_handle stays null and ShowQAUI will fail.
        if (transform.parent.GetComponentInChildren<SQASpotHandler>() != null)
        {
            qa_spot_handle = transform.parent.GetComponentInChildren<SQASpotHandler>();
            qa_spot_handle.SetIOQA(this);
        }
        else
        {
            Debug.LogError("There is no SQASpotHandle compontent atached to QASpotHandler gameobject");
        }
    }

    /// <summary>
    /// Funcion que debe cargar la ui de la preguntas
    /// </summary>
    protected virtual void ShowQAUI()
    {
        qa_spot_handle.StartQA(my_qa_structure); // activate spots
    }

    /// <summary>
    /// Method called when the player interacts with the IOLoverQASpot
    /// </summary>
    /// <param name="_character">The player we send in IOBasicObject</param>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);

        if (!CharacterSameHeight())
        {
            return;
        }
        // This object takes input until QuestionAnswered dequeues it; every path that ends the
        // conversation must dequeue once.
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);

        Singleton.Instance.CharacterManager.ResetInput();
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;

        Singleton.Instance.CharacterManager.ResetPlayerFully(false);

        // The struct is initialised before CameraBehaviour, because subclasses show the UI from
        // there using my_qa_structure.
        InitializeQAStruct();

        CameraBehaviour();
        CharacterBehaviour();
        Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI, true, true);
    }

    /// <summary>
    /// Method with in charge of initializing the QA structure with the questions and answers
    /// Will be different on beach, spots or totems that have quiestions with variations
    /// Add any other functionality into this method according to your needs
    /// </summary>
    public virtual void InitializeQAStruct()
    {

    }

    public virtual void CameraBehaviour()
    {

    }

    public virtual void CharacterBehaviour()
    {


    }

    /// <summary>
    /// Triggers what needs to be triggered once the questions are answered
    /// </summary>
    public virtual void QuestionAnswered()
    {
        if (OnQAAnswered != null)
            OnQAAnswered.Invoke();

        are_questions_answered = true;

        Singleton.Instance.CharacterManager.IsInputBlocked = false;
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        Singleton.Instance.InputManager.DequeReceiver();

    }

    public virtual void LongDistanceEnters()
    { }
    public virtual void LongDistanceExits()
    { }

    public void IOBasicTweet()
    {
        if (can_tweet)
        {
            Singleton.Instance.SimpleTweetManager.UITweet(Singleton.Instance.QAUIManager.TweetQA,
                                                          Singleton.Instance.QAUIManager.TwitterButton);
        }
    }

    protected bool CharacterSameHeight()
    {
        Vector3 object_position = transform.position;

        // The player counts as level with the object when the player is higher than one unit below
        // the object's position. Example: object at y=5 needs player y > 4.
        return ((object_position.y - 1f) < Singleton.Instance.CharacterController.transform.position.y);
    }
}
