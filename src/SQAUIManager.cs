/*
 * Lays out and animates a question with up to three answer bubbles tied to the Y, X and A buttons,
 * plus a Twitter bubble. SetQAStruct fills the texts, fits each bubble to its text, and stacks the
 * non-empty answers upward from the origin in the order A, X, Y; empty answers are hidden and
 * their buttons disabled. ShowQuestion fades the question in; when that finishes, ShowAnswers is
 * scheduled 2 s later and then raises the static OnShowAnswers event once its fade time has
 * passed. HideAnswersExceptOne fades the other bubbles, slides the chosen one to the origin and
 * later restores all alphas for the next question.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;





public class SQAUIManager : MonoBehaviour
{
    /// <summary>
    /// Chooses how SetFollowObjectQuestions attaches the question panel.
    /// </summary>
    public enum TYPE_QUESTION
    {
        TOTEM,
        SPOT,
    }

    [SerializeField]
    float height_offset_totem = 5.5f;

    [SerializeField]
    private SSpeechBubble speechbubbleY;
    [SerializeField]
    private SSpeechBubble speechbubbleX;
    [SerializeField]
    private SSpeechBubble speechbubbleA;
    [SerializeField]
    private SSpeechBubble speechbubbleTwitter;
    SoloFilledButton twitter_button;

    public Text question_textbox;
    private Text answerY;
    private Text answerX;
    private Text answerA;

    public AlphaTweens panel_question;
    public AlphaTweens panel_answers;
    private AlphaTweens alphatween_answerY;
    private AlphaTweens alphatween_answerX;
    private AlphaTweens alphatween_answerA;

    [HideInInspector]
    public SoloFilledButton y;
    [HideInInspector]
    public SoloFilledButton x;
    [HideInInspector]
    public SoloFilledButton a;

    #region Getters && Setters
    public SoloFilledButton TwitterButton
    {
        get
        {
            return this.twitter_button;
        }
    }
    #endregion

    #region Events
    public delegate void QAUIAction();
    /// <summary>
    /// Static, so subscribers attach to the type and hear every instance.
    /// </summary>
    public static event QAUIAction OnShowAnswers;
    #endregion

    void Awake()
    {
        Singleton.Instance.QAUIManager = this;
        //The question and answers
        answerY = speechbubbleY.GetComponentInChildren<Text>(true);
        alphatween_answerY = speechbubbleY.GetComponent<AlphaTweens>();
        y = speechbubbleY.GetComponentInChildren<SoloFilledButton>();

        answerX = speechbubbleX.GetComponentInChildren<Text>(true);
        alphatween_answerX = speechbubbleX.GetComponent<AlphaTweens>();
        x = speechbubbleX.GetComponentInChildren<SoloFilledButton>();


        answerA = speechbubbleA.GetComponentInChildren<Text>(true);
        alphatween_answerA = speechbubbleA.GetComponent<AlphaTweens>();
        a = speechbubbleA.GetComponentInChildren<SoloFilledButton>();



        // The Twitter bubble is optional here; when it is missing, TwitterButton stays null.
        if (speechbubbleTwitter != null)
        {
            twitter_button = speechbubbleTwitter.GetComponentInChildren<SoloFilledButton>(true);
        }
    }
    public void SetQAStruct(SQAManager.QAStruct _qastruct)
    {

        question_textbox.text = _qastruct.question;

        answerY.text = _qastruct.answer1;
        answerX.text = _qastruct.answer2;
        answerA.text = _qastruct.answer3;

        // Running bottom edge for the stack. If A is 40 high, A sits at y=0 and X at y=55; if X is
        // 30 high, Y sits at y=100. When A is empty, X starts at 0.
        Vector2 vector_offset = new Vector2(0, 0);

        // Fitting comes first; the stacking below then reads each bubble's sizeDelta.y.
        alphatween_answerY.GetComponent<SSpeechBubble>().FitAsText(_qastruct.answer1);
        alphatween_answerX.GetComponent<SSpeechBubble>().FitAsText(_qastruct.answer2);
        alphatween_answerA.GetComponent<SSpeechBubble>().FitAsText(_qastruct.answer3);
        panel_question.GetComponentInChildren<SSpeechBubble>().FitAsText(_qastruct.question);




        //Answer A
        if (string.IsNullOrEmpty(_qastruct.answer3) == false)
        {
            alphatween_answerA.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().anchoredPosition = vector_offset;
            vector_offset.y += (alphatween_answerA.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().sizeDelta.y);
            vector_offset.y += 15f;
            a.CanBeFilled = true;
        }
        else
        {
            // An empty answer is made invisible at once, cannot be filled and takes no space in
            // the stack.
            alphatween_answerA.ForceValue(0f);
            a.CanBeFilled = false;
            
        }

        //Answer X
        if (string.IsNullOrEmpty(_qastruct.answer2) == false)
        {
            alphatween_answerX.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().anchoredPosition = vector_offset;
            vector_offset.y += (alphatween_answerX.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().sizeDelta.y);
            vector_offset.y += 15f;
            x.CanBeFilled = true;
        }
        else
        {
            alphatween_answerX.ForceValue(0f);
            x.CanBeFilled = false;
 

        }

        //Answer Y
        if (string.IsNullOrEmpty(_qastruct.answer1) == false)
        {
            alphatween_answerY.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().anchoredPosition = vector_offset;
            vector_offset.y += (alphatween_answerY.GetComponent<SSpeechBubble>().GetComponent<RectTransform>().sizeDelta.y);
            vector_offset.y += 15f;
            y.CanBeFilled = true;
        }
        else
        {
            alphatween_answerY.ForceValue(0f);
            y.CanBeFilled = false;
  

        }

        // Every new question shows the Twitter bubble again; OverrideShowTwitterButton can hide it
        // afterwards.
        speechbubbleTwitter.GetComponent<CanvasGroup>().alpha = 1f;

    }

    public void ModifyHeightQuestionsOffset(Vector3 _new_vector_offset)
    {
        panel_question.GetComponentInChildren<SUIFollowTarget>().HeightOffset = _new_vector_offset;
    }

    /// <summary>
    /// SPOT keeps the follower's current height offset; any other type first sets it to (0,
    /// height_offset_totem, 0). The second argument differs between the two cases.
    /// </summary>
    public void SetFollowObjectQuestions(GameObject _go_to_follow, TYPE_QUESTION _type_question)
    {
        if (_type_question == TYPE_QUESTION.SPOT)
        {
            panel_question.GetComponentInChildren<SUIFollowTarget>().StartFollowing(_go_to_follow,true);
        }
        else
        {
            ModifyHeightQuestionsOffset(new Vector3(0f,height_offset_totem, 0f));
            panel_question.GetComponentInChildren<SUIFollowTarget>().StartFollowing(_go_to_follow, false);
        }
    }

    public void OverrideShowTwitterButton(bool _value)
    {
        if (_value)
        {
            speechbubbleTwitter.GetComponent<CanvasGroup>().alpha = 1f;
        }
        else
        {
            speechbubbleTwitter.GetComponent<CanvasGroup>().alpha = 0f;
        }
    }

    public void ShowQuestion()
    {
        // Fades in over 0.85 s after 0.2 s, then calls HideQuestion, which only schedules the
        // answers; they begin about 3.05 s after this call.
        panel_question.AlphaToTarget(1f, 0.85f, 0.2f, HideQuestion);
    }

    public void HideQuestion()
    {
        // Invoke looks the method up by name, so renaming ShowAnswers breaks the schedule without
        // a compile error.
        Invoke("ShowAnswers", 2f);
    }

    public void ShowAnswers()
    {

        // The answer panel follows the character only if it has a SUIFollowTarget; the event fires
        // at 0.85 s, the same as the fade duration.
        panel_answers.AlphaToTarget(1f, 0.85f, 0f);
        if(panel_answers.GetComponent<SUIFollowTarget>())
        {
            panel_answers.GetComponent<SUIFollowTarget>().StartFollowing(Singleton.Instance.CharacterController.gameObject, false);
        }
        Invoke("CallEventShowAnswers",0.85f);

    }

    void CallEventShowAnswers()
    {
        // A null event means no one has subscribed.
        if (OnShowAnswers != null)

            OnShowAnswers();

    }
    /// <summary>
    /// Timeline: the unchosen bubbles and the Twitter bubble fade over 0.85 s at once, the question
    /// fades after 0.5 s, the chosen bubble starts sliding at 0.9 s and the panel fades after 2.5
    /// s. The chosen bubble fades last, after 4 s, and its completion runs ResetCanvasAlphas.
    /// OPTIMIST keeps Y, INDIFERENT keeps X and PESIMIST keeps A.
    /// </summary>
    public void HideAnswersExceptOne(SQAManager.ANSWERTYPE _answer_type)
    {
        SSpeechBubble selected = null;
        float time_after_first_tween = 4f;
        float tween_duration = 0.85f;
        switch (_answer_type)
        {
            case SQAManager.ANSWERTYPE.OPTIMIST:
                alphatween_answerX.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerY.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleY;
                break;
            case SQAManager.ANSWERTYPE.INDIFERENT:
                alphatween_answerY.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerX.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleX;
                break;
            case SQAManager.ANSWERTYPE.PESIMIST:
                alphatween_answerY.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerX.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleA;
                break;
            default:
                break;
        }

        //Twitter button for question
        speechbubbleTwitter.GetComponent<AlphaTweens>().AlphaToTarget(0f, tween_duration, 0);
        //Move selected answer
        StartCoroutine(MoveSelectedAnswer(selected, 0.9f));

        panel_answers.AlphaToTarget(0f, 0.85f, 2.5f);
        panel_question.AlphaToTarget(0f, 0.85f, 0.5f);
    }

    /// <summary>
    /// The same sequence keyed by number: 0 keeps Y, 1 keeps X and 2 keeps A.
    /// </summary>
    public void HideAnswersExceptOne(int _id)
    {
        SSpeechBubble selected = null;
        float time_after_first_tween = 4f;
        float tween_duration = 0.85f;
        switch (_id)
        {
            case 0:
                alphatween_answerX.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerY.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleY;
                break;
            case 1:
                alphatween_answerY.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerX.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleX;
                break;
            case 2:
                alphatween_answerY.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerX.AlphaToTarget(0f, tween_duration, 0f);
                alphatween_answerA.AlphaToTarget(0f, tween_duration, time_after_first_tween, ResetCanvasAlphas);
                selected = speechbubbleA;
                break;
            default:
                break;
        }

        //Twitter button for question
        speechbubbleTwitter.GetComponent<AlphaTweens>().AlphaToTarget(0f, tween_duration, 0);
        //Move selected answer
        StartCoroutine(MoveSelectedAnswer(selected, 0.9f));

        panel_answers.AlphaToTarget(0f, 0.85f, 2.5f);
        panel_question.AlphaToTarget(0f, 0.85f, 0.5f);
    }

    public void TweetQA()
    {
        Singleton.Instance.SimpleTweetManager.Tweet(question_textbox.text);
    }

    /// <summary>
    /// Zero-duration tweens finish within a frame, leaving the answer panel hidden and each bubble
    /// opaque again for the next SetQAStruct.
    /// </summary>
    void ResetCanvasAlphas()
    {
        panel_answers.AlphaToTarget(0f, 0f, 0f);
        alphatween_answerY.AlphaToTarget(1f, 0f, 0f);
        alphatween_answerX.AlphaToTarget(1f, 0f, 0f);
        alphatween_answerA.AlphaToTarget(1f, 0f, 0f);
        speechbubbleTwitter.GetComponent<AlphaTweens>().AlphaToTarget(1f, 0f, 0f);
    }

    /// <summary>
    /// t is the elapsed time, and each frame lerps from the current position toward the origin, so
    /// the slide speeds up as it goes. The loop ends once 1 s has passed, after a last step with t
    /// just under 1. It uses scaled time, so a zero time scale stalls it.
    /// </summary>
    IEnumerator MoveSelectedAnswer(SSpeechBubble _answer_selected, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        RectTransform rect_transform_seleceted;
        rect_transform_seleceted = _answer_selected.GetComponent<RectTransform>();

        float current_time = 0f;
        while (true)
        {
            rect_transform_seleceted.anchoredPosition = Vector3.Lerp(rect_transform_seleceted.anchoredPosition, Vector3.zero, current_time);

            current_time += Time.deltaTime;
            if (current_time >= 1f)
            {
                break;
            }

            yield return null;
        }

    }
}
