/*
 * Base for question screens with a positive and a negative button. Awake initializes the base
 * screen and caches the panel's AlphaTweens, and Start makes the panel follow the character mesh.
 * Show and Hide fade the panel in and out around turning the canvas on and off. ForcePlaceQAndA
 * can pin the question and answer elements to other objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIBasicQuestion : SUIBaseScreen
{
    [SerializeField]
    protected GameObject panel_ui;

    [SerializeField]
    protected SUIFollowTarget panel_follow_target;

    [SerializeField]
    SoloFilledButton button_negative;

    public SoloFilledButton ButtonNegative
    {
        get
        {
            return button_negative;
        }
    }

    [SerializeField]
    SoloFilledButton button_positive;

    public SoloFilledButton ButtonPositive
    {
        get
        {
            return button_positive;
        }
    }

    protected AlphaTweens panel_alpha;
    [SerializeField]
    protected SUIFollowTarget question_ui;
    [SerializeField]
    protected SUIFollowTarget answer_ui;

    public virtual void Awake()
    {
        Initialize();
        ActivateAndDeactivateCanvas();
        // Show and Hide both tween through panel_alpha, so panel_ui needs an AlphaTweens
        // component.
        panel_alpha = panel_ui.GetComponent<AlphaTweens>();
    }

    public virtual void Start()
    {
        if (panel_follow_target != null)
        {
            panel_follow_target.StartFollowing(Singleton.Instance.CharacterController.GOCharacterMesh,true);
        }
        
    }

    protected void FitAllText()
    {
        SSpeechBubble[] array = GetComponentsInChildren<SSpeechBubble>();

        for (int i = 0; i < array.Length; i++)
        {
            array[i].RecalculateText();
        }
    }

    public override void Show()
    {
        canvas_go.SetActive(true);
        panel_alpha.FromAlphatoTarget(0, 1, 1, 0, null);
        // The speech bubbles are refit only after the canvas is active, across every SSpeechBubble
        // child.
        FitAllText();
    }

    public override void Hide()
    {
        // The canvas turns off only when the fade to 0 completes.
        panel_alpha.FromAlphatoTarget(1, 0, 1, 0, DeactivateCanvas);

    }

    public void ForcePlaceQAndA(GameObject _go_follow_question, GameObject _go_follow_answer)
    {
        question_ui.StartFollowing(_go_follow_question, false);
        answer_ui.StartFollowing(_go_follow_answer, false);
    }

    void DeactivateCanvas()
    {
        canvas_go.SetActive(false);
    }
}
