/*
 * Shows a list of sentences one at a time in a fading text panel, optionally inside a speech
 * bubble that follows a target object. ShowSentences starts the chain: each sentence fades in,
 * stays for a time derived from its length, fades out and advances. After the last sentence the
 * outer panel fades away and the callback runs. can_skip_sentence becomes true only after a
 * sentence has fully faded in, so ForceNextSentence never skips one still fading in. reward_line
 * is a 1-based sentence position whose display invokes OnScentenceHasWord, and 99 means no such
 * sentence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIConversation : SUIBaseScreen
{

    public GameObject panel_conversations;
    public GameObject panel_sentences_text;
    [SerializeField]
    private SUIFollowTarget ui_follow_target;

    public enum TYPE_CONVERSATION
    {
        CONVERSATION,
        INTRO,
    }
    
    private AlphaTweens alpha_panel;
    private int index_show;

    private bool can_skip_sentence;
    private int reward_line;
    private List<string> list_sentences = new List<string>();
    private UnityAction callback;
    public UnityEvent OnScentenceHasWord = new UnityEvent();
    private GameObject panel;

    private void Awake()
    {
        Initialize();
        ActivateAndDeactivateCanvas();
        Singleton.Instance.UIConversation = this;
        panel_conversations.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void LateUpdate()
    {
        
    }

    public void ForceNextSentence()
    {
        if (can_skip_sentence)
        {
            NextSentence();
        }
    }
    /// <summary>
    /// Only CONVERSATION assigns panel; for any other type the panel from an earlier call is
    /// reused.
    /// </summary>
    void ChoosePanel(TYPE_CONVERSATION _type)
    {
        switch (_type)
        {
            case TYPE_CONVERSATION.CONVERSATION:
                panel_conversations.SetActive(true);
                panel = panel_sentences_text;
                panel.SetActive(true);
                break;
            default:
                break;
        }
        alpha_panel = panel.GetComponent<AlphaTweens>();
    }

    public void ShowSentences(List<string> _list,UnityAction _callback, TYPE_CONVERSATION _type = TYPE_CONVERSATION.CONVERSATION,GameObject _target_go = null,int _reward_line = 99)
    {
        can_skip_sentence = false;
        reward_line = _reward_line;
        index_show = 0;
        ChoosePanel(_type);
        // Stops before anything is shown when the chosen panel has no AlphaTweens.
        if (alpha_panel == null)
        {
            return;
        }
        canvas_go.SetActive(true);
        // The outer panel starts transparent and fades to 1 over one second.
        panel_conversations.GetComponent<CanvasGroup>().alpha = 0;
        if (panel_conversations.GetComponent<AlphaTweens>() != null)
        {
            panel_conversations.GetComponent<AlphaTweens>().AlphaToTarget(1,1,0, null);
        }
        else
        {
            Debug.LogError("Add AlphaTweens script to " + this.gameObject.name);
        }

        panel.SetActive(true);

        // With an empty list the panels stay visible, nothing advances, and _callback is neither
        // stored nor called.
        if(_list.Count <= 0)
        {
            return;
        }

        callback = _callback;
        // The caller's list is kept by reference, so changes made to it later affect the sentences
        // still to come.
        list_sentences = _list;
        alpha_panel.GetComponent<CanvasGroup>().alpha = 0;
        alpha_panel.GetComponentInChildren<Text>().text = _list[0];
        // The first sentence is position 1, so a reward_line of 1 fires here; later positions fire
        // in NextSentence.
        if (reward_line == 1)
        {
            OnScentenceHasWord.Invoke();
        }
        alpha_panel.AlphaToTarget(1, 1.0f, 0, FadeInFinish);

        if (ui_follow_target != null)
        {
            ui_follow_target.gameObject.SetActive(true);
            ui_follow_target.StartFollowing(_target_go,false);
            ui_follow_target.GetComponentInChildren<SSpeechBubble>().FitAsText(_list[0]);

            // The bubble's next-sentence marker shows only when more sentences follow.
            if (_list.Count > 1)
            {
                ui_follow_target.GetComponentInChildren<SSpeechBubble>().ShowImageNextSentence(true);
            }
            else
            {
                ui_follow_target.GetComponentInChildren<SSpeechBubble>().ShowImageNextSentence(false);
            }
        }
    }

    /// <summary>
    /// The end of the fade-in schedules the delayed fade-out right away and only then allows
    /// skipping.
    /// </summary>
    void FadeInFinish()
    {
        FadeOut();
        can_skip_sentence = true;
    }

    void FadeOut()
    {
        // The delay before fading is the reading time from LengthToSeconds, so longer sentences
        // stay fully visible longer.
        alpha_panel.AlphaToTarget(0, 1, LengthToSeconds(list_sentences[index_show]), FadeOutFinish);
    }

    void FadeOutFinish()
    {
        can_skip_sentence = false;
        NextSentence();
    }

    /// <summary>
    /// While sentences remain, it swaps the text and fires the event when the new 1-based position
    /// equals reward_line. It then refits the bubble and fades in from 0, which leads back to
    /// FadeInFinish. For example, with three sentences and reward_line 2, the event fires when
    /// index_show becomes 1. After the last sentence the outer panel fades to 0 and SentencesFinish
    /// runs.
    /// </summary>
    void NextSentence()
    {
        can_skip_sentence = false;
        if (index_show + 1 < list_sentences.Count)
        {
            ++index_show;
            alpha_panel.GetComponentInChildren<Text>().text = list_sentences[index_show];

            if (reward_line != 99)
            {
                if (index_show + 1 == reward_line)
                {
                    OnScentenceHasWord.Invoke();
                }
            }
            if (ui_follow_target != null)
            {
                ui_follow_target.GetComponentInChildren<SSpeechBubble>().FitAsText(list_sentences[index_show]);
            }
            

            alpha_panel.FromAlphatoTarget(0, 1, 1, 0, FadeInFinish);

            if (ui_follow_target != null)
            {
                if (index_show + 1 < list_sentences.Count)
                {
                    ui_follow_target.GetComponentInChildren<SSpeechBubble>().ShowImageNextSentence(true);
                }
                else
                {
                    ui_follow_target.GetComponentInChildren<SSpeechBubble>().ShowImageNextSentence(false);
                }
            }
        }
        else
        {
            panel_conversations.GetComponent<AlphaTweens>().FromAlphatoTarget(1,0,1,0,SentencesFinish);
        }
    }

    /// <summary>
    /// Hides the panel, the canvas and the outer panel, then calls the stored callback if one was
    /// given.
    /// </summary>
    void SentencesFinish()
    {
        can_skip_sentence = false;
        panel.SetActive(false);
        canvas_go.SetActive(false);
        panel_conversations.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// Reading time is 0.75 seconds plus one second per 18.5 characters, so a 37-character sentence
    /// gives 0.75 + 2 = 2.75 seconds.
    /// </summary>
    float LengthToSeconds(string _str)
    {
        float length = _str.Length;
        return 0.75f + length / 18.5f;
    }
}
