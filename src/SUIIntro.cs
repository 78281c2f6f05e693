/*
 * Plays a list of sentences one at a time on a fading panel, then calls back. ShowSentences puts
 * up the first sentence and fades it in. Each fade-in end triggers a fade-out whose last argument
 * grows with the sentence length. Each fade-out end either shows the next sentence with a fade-in
 * or, after the last one, runs the callback and hides the panel and canvas. index_show,
 * list_sentences and callback are shared by these tween callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

//Show Sentences and transition to next scene
public class SUIIntro : MonoBehaviour
{
    [SerializeField] private GameObject canvas_go;
    [SerializeField] private GameObject panel_intro;
    private AlphaTweens alpha_panel;

    private int index_show;
    private List<string> list_sentences = new List<string>();
    private UnityAction callback;

    public SMainMenuNewGameFlow MainMenuController { get; set; }

    public SMainMenuCharactersAnimatorManager characters_anim_manager;

    void Awake()
    {

        Singleton.Instance.UIIntro = this;
        canvas_go.SetActive(true);
        // AlphaTweens is cached, then both panel and canvas stay hidden until ShowSentences.
        alpha_panel = panel_intro.GetComponent<AlphaTweens>();
        panel_intro.SetActive(false);
        canvas_go.SetActive(false);

    }

    //Show the sentence and start the transition to other sentence
    public void ShowSentences(List<string> _list, UnityAction _callback )
    {
        index_show = 0;
        // If there is no AlphaTweens, it returns before anything is shown or stored.
        if(alpha_panel == null)
        {
            return;
        }
        canvas_go.SetActive(true);
        panel_intro.SetActive(true);
        panel_intro.GetComponent<CanvasGroup>().alpha = 0f;
        if (panel_intro.GetComponent<AlphaTweens>() != null)
            panel_intro.GetComponent<AlphaTweens>().AlphaToTarget(1f, 1f, 0f);
        else
            Debug.LogError("Add AlphaTweens script to " + this.gameObject.name);

        alpha_panel = panel_intro.GetComponent<AlphaTweens>();

        // With an empty list, the panel and canvas stay shown and the callback is neither stored
        // nor called.
        if (_list.Count <= 0)
            return;

        callback = _callback;
        // The caller's list is kept as is; NextSentence reads it as it goes.
        list_sentences = _list;
        alpha_panel.GetComponent<CanvasGroup>().alpha = 0f;
        alpha_panel.GetComponentInChildren<Text>().text = _list[0];
        alpha_panel.AlphaToTarget(1f, 1f, 0f, FadeInFinish);
    }


    //After fadeIn, start the fadeout sentence
    void FadeInFinish()
    {
        FadeOut();
    }

    //Fade out the sentence
    void FadeOut()
    {
        // The last argument comes from LengthToSeconds, so longer sentences give a larger value.
        alpha_panel.FromAlphatoTarget(1f, 0f, 1f, LengthToSeconds(list_sentences[index_show]), FadeOutFinish);
    }

    //Next sentece after FadeOut
    void FadeOutFinish()
    {
        NextSentence();
    }

    void NextSentence()
    {
        // With 3 sentences, index 0 and 1 advance; after index 2 fades out, 3 < 3 is false and the
        // sequence ends.
        if (index_show + 1 < list_sentences.Count)
        {
            index_show++;
            alpha_panel.GetComponentInChildren<Text>().text = list_sentences[index_show];
            alpha_panel.FromAlphatoTarget(0f,1f,1f,0f,FadeInFinish);
            // Called on each advance, so 3 sentences call MoveWife twice.
            if (characters_anim_manager != null)
                characters_anim_manager.MoveWife();
        }else
        {
            SentencesFinish();

        }
    }

    //On end sentence fade out the panel and tell the MainMenuCOntroller that is finish
    void SentencesFinish()
    {
        // The callback runs before the panel and canvas are hidden.
        if (callback != null)
            callback();

        panel_intro.SetActive(false);
        canvas_go.SetActive(false);
        panel_intro.SetActive(false);
        Debug.Log("End sentences");
    }

    //Calculate the length of the string in seconds
    float LengthToSeconds(string _str)
    {
        // 0.75 plus one unit per 18.5 characters: a 37-character sentence gives 0.75 + 2 = 2.75,
        // and an empty one gives 0.75.
        float f = (float)_str.Length;
        return 0.75f + (f / 18.5f);
    }

    //Input
    public void OnInputButtonADown()
    {
    }

    public void StopAllCoroutinesOnIntroSentecenes()
    {
        // Stops the coroutines running on the panel's AlphaTweens and hides everything without
        // calling the callback.
        alpha_panel.StopAllCoroutines();
        panel_intro.SetActive(false);
        canvas_go.SetActive(false);
        panel_intro.SetActive(false);
    }

}
