/*
 * Shows a localized sentence in a speech bubble above the parent object while the player is within
 * range of a child SAIPlayerDetection, and hides it when the player leaves.
 */
using UnityEngine;

public class SPimpolloEventSpeechBubble : MonoBehaviour {

    SAIPlayerDetection player_detection;
    bool is_inside;

    [SerializeField]
    private string sentence_key;
    private string text = "Error";
    
    void Start () {
        player_detection = GetComponentInChildren<SAIPlayerDetection>();
	    if (player_detection != null)
        {
            player_detection.OnPlayerEntersRange.AddListener(PlayerEnters);
            player_detection.OnPlayerExitsRange.AddListener(PlayerExits);
        }

        // Re-reads the sentence whenever the language changes, as well as once at startup.
        Singleton.Instance.TextManager.OnLanguageChanged.AddListener(GetText);
        GetText();
    }

    void PlayerEnters()
    {
        // Guards against repeated enter or exit events showing or hiding the bubble twice.
        if (!is_inside)
        {
            is_inside = true;
            Singleton.Instance.SpeechBubbleManager.ShowTextFixedHeight(text, transform.parent.gameObject, 1.7f, SSpeechBubble.COLOR_BUBBLE.WHITE, false, true);
        }
    }

    void PlayerExits()
    {
        if (is_inside)
        {
            is_inside = false;
            Singleton.Instance.SpeechBubbleManager.HideText(transform.parent.gameObject);
        }
    }

    void GetText() {
        text = "Error";
        text = Singleton.Instance.TextManager.GetText("pimpollo_sentences", sentence_key, "I1");
    }
}
