/*
 * Plays a list of sentences one after another in a conversation bubble, then calls back.
 * ShowSentences picks the panel, fades in the conversation container and fades in the first
 * sentence. Each fade-in completion starts a fade-out delayed by a reading time based on the
 * sentence's length, and each fade-out completion moves on to the next sentence. After the last
 * sentence the container fades out, everything is deactivated and the stored callback runs.
 * ForceNextSentence lets the player skip, but only between a fade-in finishing and the next
 * transition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIStarfallBench : SUIBaseScreen 
{
    [SerializeField]
    SUIFollowTarget ui_follow_target;

    public GameObject panel_conversations;
    public GameObject panel_sentences_text;
    /// <summary>
    /// Set by FadeInFinish and cleared by every transition, so a skip can only happen while a
    /// sentence is fully shown.
    /// </summary>
    bool can_skip_sentence = false;

    AlphaTweens alpha_panel;
    /// <summary>
    /// Index into list_sentences of the sentence currently on screen.
    /// </summary>
    int index_show = 0;
    GameObject panel;
    UnityAction callback;
    List<string> list_sentences = new List<string>();

    void Awake()
    {
        Initialize();
        ActivateAndDeactivateCanvas();
        Singleton.Instance.UIStarFallBench = this;
        panel_conversations.SetActive(false);
    }

    #region Logic

    public void ForceNextSentence()
    {
        if(can_skip_sentence == false)
        {
            return;
        }
        NextSentence();
    }

    /// <summary>
    /// Only the CONVERSATION type selects and activates a panel. alpha_panel is then read from
    /// whichever panel is set.
    /// </summary>
    void ChoosePanel(SUIConversation.TYPE_CONVERSATION _type)
    {
        switch(_type)
        {
            case SUIConversation.TYPE_CONVERSATION.CONVERSATION:
                panel_conversations.SetActive(true);
                panel = panel_sentences_text;
                panel.SetActive(true);
            break;
        }

        alpha_panel = panel.GetComponent<AlphaTweens>();
    }

    public void ShowSentences(List<string> _list, UnityAction _callback, SUIConversation.TYPE_CONVERSATION _type = SUIConversation.TYPE_CONVERSATION.CONVERSATION, GameObject _target_go = null, bool _adapt_to_height = false)
    {
        can_skip_sentence = false;
        index_show = 0;

        ChoosePanel(_type);        

        // Without an AlphaTweens on the panel, nothing is shown and no callback is stored.
        if(alpha_panel == null)
        {
            return;
        }

        canvas_go.SetActive(true);

        // The container starts transparent so the 1 second tween fades it in from zero.
        panel_conversations.GetComponent<CanvasGroup>().alpha = 0f;
        if(panel_conversations.GetComponent<AlphaTweens>() != null)
        {
            panel_conversations.GetComponent<AlphaTweens>().AlphaToTarget(1f, 1f, 0f);
        }
        else
        {
            Debug.LogError("Add AlphaTweens script to " + gameObject.name);
        }

        panel.SetActive(true);

        // An empty list returns here after the container is shown, but before the callback is
        // stored or any sentence fade starts.
        if(_list.Count <= 0)
        {
            return;
        }

        callback = _callback;

        list_sentences = _list;

        alpha_panel.GetComponent<CanvasGroup>().alpha = 0f;
        alpha_panel.GetComponentInChildren<Text>().text = _list[0];
        // FadeInFinish starts the reading-delay and fade-out chain for the first sentence.
        alpha_panel.AlphaToTarget(1f, 1f, 0f, FadeInFinish);
        
        if(ui_follow_target != null)
        {
            ui_follow_target.gameObject.SetActive(true);
            ui_follow_target.StartFollowing(_target_go, _adapt_to_height);
            ui_follow_target.GetComponentInChildren<SSpeechBubble>().FitAsText(_list[0]);

            // The bubble's next-sentence icon shows only when more sentences follow.
            if(_list.Count > 1)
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
    /// Skipping is allowed from here until FadeOutFinish or NextSentence clears the flag.
    /// </summary>
    void FadeInFinish()
    {
        FadeOut();

        can_skip_sentence = true;
    }

    void FadeOut()
    {
        // The delay is the reading time of the current sentence. For a 37-character sentence it
        // waits 0.75 + 37/18.5 = 2.75 s, then fades over 1 s.
        alpha_panel.AlphaToTarget(0f, 1f, LengthToSeconds(list_sentences[index_show]), FadeOutFinish);
    }

    void FadeOutFinish()
    {
        can_skip_sentence = false;

        NextSentence();
    }

    /// <summary>
    /// Clearing the flag first stops a second skip during the transition. Before the last sentence,
    /// it shows the following sentence and fades it from 0 to 1 over 1 s, with FadeInFinish
    /// restarting the cycle. After the last one it fades the container from 1 to 0 and ends in
    /// SentencesFinish.
    /// </summary>
    void NextSentence()
    {
        can_skip_sentence = false;

        if(index_show + 1 < list_sentences.Count)
        {
            index_show++;
            alpha_panel.GetComponentInChildren<Text>().text = list_sentences[index_show];
            
            if(ui_follow_target != null)
            {
                ui_follow_target.GetComponentInChildren<SSpeechBubble>().FitAsText(list_sentences[index_show]);
            }

            alpha_panel.FromAlphatoTarget(0f, 1f, 1f, 0f, FadeInFinish);
            

            if(ui_follow_target != null)
            {
                if(index_show + 1 < list_sentences.Count)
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
            panel_conversations.GetComponent<AlphaTweens>().FromAlphatoTarget(1f, 0f, 1f, 0f, SentencesFinish);
        }
    }

    /// <summary>
    /// Everything is deactivated before the callback runs, so a callback that calls ShowSentences
    /// again is not undone by this cleanup.
    /// </summary>
    void SentencesFinish()
    {
        can_skip_sentence = false;
        panel.SetActive(false);

        canvas_go.SetActive(false);

        panel_conversations.SetActive(false);
        
        if(callback != null)
        {
            callback();
        }

        Debug.Log("End sentences");

    }

    /// <summary>
    /// 0.75 s base plus 1 s per 18.5 characters. An empty string gives 0.75 s.
    /// </summary>
    float LengthToSeconds(string _str)
    {
        float l = _str.Length;
        return 0.75f + l / 18.5f;
    }

    #endregion
}
