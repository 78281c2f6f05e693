/*
 * Shows a list of SAnswerLogic entries on a child canvas and lets input move through it and
 * confirm one. ShowAnswers fades the canvas in and, only when the fade ends, enqueues this object
 * as the input receiver. Up and down move a wrapping index, and A plays the final animation,
 * dequeues input and locks further moves. The chosen entry then calls SendAnswerToObject, which
 * passes index_selected to ObjectAnswers, and HideAnswers, which fades the canvas out and
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SPrototypeAnswersManager : MonoBehaviour
{
    [SerializeField]
    List<SAnswerLogic> list_answers = new List<SAnswerLogic>();

    Canvas canvas;
    AlphaTweens alpha_canvas;

    int index_selected = 0;

    SIOObjectAnswers object_answer;

    /// <summary>
    /// Set on confirm so up and down stop moving the selection; cleared by ShowAnswers.
    /// </summary>
    bool is_answered = false;
    #region Getters and Setters
    public SIOObjectAnswers ObjectAnswers
    {
        get
        {
            return this.object_answer;
        }
        set
        {
            object_answer = value;
        }
    }
    #endregion
    void Awake()
    {
        // Inactive children are searched, so the canvas may start inactive; it is left inactive.
        canvas = GetComponentInChildren<Canvas>(true);
        canvas.gameObject.SetActive(true);
        canvas.gameObject.SetActive(false);
        alpha_canvas = canvas.GetComponent<AlphaTweens>();
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < list_answers.Count; i++)
        {
            list_answers[i].SetAnswersManager(this);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowAnswers()
    {
        is_answered = false;
        canvas.gameObject.SetActive(true);
        for (int i = 0; i < list_answers.Count; i++)
        {
            list_answers[i].UnSelect();
        }

        // Fades from 0 to 1 over 1 s with no delay; input arrives only after the fade, through
        // AnswersShowed.
        alpha_canvas.FromAlphatoTarget(0f, 1f, 1f, 0f, AnswersShowed);

        index_selected = 0;
        // The first entry is always preselected, so the list needs at least one entry.
        list_answers[0].Select();
    }

    public void HideAnswers()
    {
        alpha_canvas.FromAlphatoTarget(1f, 0f, 1f, 0f, AnswersHide);
    }
    void AnswersShowed()
    {
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
    }

    void AnswersHide()
    {
        canvas.gameObject.SetActive(false);
    }
    #region Inputs
    public void OnInputDownDown()
    {
        if(is_answered)
        {
            return;
        }
        list_answers[index_selected].UnSelect();

        MoveIndex(DIRECTIONS.DOWN);
        list_answers[index_selected].Select();

    }
    public void OnInputUpDown()
    {
        if (is_answered)
        {
            return;
        }

        list_answers[index_selected].UnSelect();
        
        MoveIndex(DIRECTIONS.UP);
        list_answers[index_selected].Select();
    }
    public void OnInputButtonADown()
    {
        list_answers[index_selected].AnimFinalSelection();
        is_answered = true;
        Singleton.Instance.InputManager.DequeReceiver();

    }

    

    #endregion
    #region Public Methods
    public void SendAnswerToObject()
    {
        object_answer.RespondAnswer(index_selected);

    }

    #endregion
    #region Private Methods
    /// <summary>
    /// Wraps at both ends; with three entries, DOWN from 2 gives 0 and UP from 0 gives 2. Any
    /// direction other than DOWN counts as up.
    /// </summary>
    void MoveIndex(DIRECTIONS _dir)
    {
        if(_dir == DIRECTIONS.DOWN)
        {
            if(index_selected + 1 < list_answers.Count)
            {
                index_selected++;
            }
            else
            {
                index_selected = 0;
            }
        }
        else
        {
            if (index_selected - 1 >= 0)
            {
                index_selected--;
            }
            else
            {
                index_selected = list_answers.Count - 1;
            }
        }
    }
    #endregion
}
