/*
 * Shows, hides and tweets the boat's thought bubble. Awake registers it with the Singleton, and
 * Start makes the thought panel follow the boat. ShowUIThought fades the panel in and allows
 * tweeting. ResetCanvasAlphas blocks tweeting and fades the panel out, and HideUI deactivates the
 * panel once that fade completes. SetText swaps the text and resizes the speech bubble to fit it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIBoatThoughtsManager : MonoBehaviour
{
    public AlphaTweens panel_thought;
    public Text thought_text;
    SUIFollowTarget ui_follow;

    [SerializeField]
    SoloFilledButton filled_button;

    /// <summary>
    /// Only true between ShowUIThought and the next ResetCanvasAlphas, so TweetBoat does nothing
    /// while the bubble is hidden or fading out.
    /// </summary>
    bool can_tweet = false;

    void Awake()
    {
        Singleton.Instance.UIBoatThoughtsManager = this;
    }
    void Start()
    {
        panel_thought.transform.GetComponent<SUIFollowTarget>().StartFollowing(Singleton.Instance.BoatManager.gameObject, false);
    }

    public void TweetBoat()
    {
        if(can_tweet == true)
        {
            Singleton.Instance.SimpleTweetManager.UITweet(Singleton.Instance.BoatThoughtsManager.TweetThought, filled_button);
        }
    }
    public void ShowUIThought()
    {
        panel_thought.gameObject.SetActive(true);
        panel_thought.AlphaToTarget(1f, 0.85f);
        can_tweet = true;
    }

    public void ResetCanvasAlphas()
    {
        can_tweet = false;
        // An inactive panel gets no fade, so the HideUI callback only runs for a panel that was
        // visible.
        if(panel_thought.gameObject.activeInHierarchy)
        {
            panel_thought.AlphaToTarget(0f, 0.85f, 0f, HideUI);
        }
        
    }

    public void HideUI()
    {
        panel_thought.gameObject.SetActive(false);
    }

    public void SetText(string _t)
    {
        thought_text.text = string.Empty;
        thought_text.text = _t;

        GetComponentInChildren<SSpeechBubble>(true).FitAsText(_t);
    }
}
