/*
 * Runs the main menu intro. Start freezes the camera animator at speed 0; StartIntro resumes it
 * and sets up the character models; StartIntroSentences fetches the intro text list and hands it
 * to the intro UI, whose completion callback raises OnIntroFinished.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SMainMenuIntroManager : MonoBehaviour {

    [SerializeField]
    GameObject camera_go;

    List<string> list_sentences = new List<string>();

    SMainMenuCharactersAnimatorManager characters_aimations;

    public UnityEvent OnIntroFinished;

    // Use this for initialization
    void Start () {

        // Without a camera assigned, Start returns early and also skips the character animator
        // lookup.
        if (camera_go == null) {
            return;
        }
        StopCameraAnimation();

        characters_aimations = GetComponent<SMainMenuCharactersAnimatorManager>();
    }
	
    /// <summary>
    /// Speed 1 resumes the camera animation from where speed 0 froze it.
    /// </summary>
    public void PlayCameraAnimation() {
        camera_go.GetComponent<Animator>().speed = 1;
    }

    public void StopCameraAnimation() {
        camera_go.GetComponent<Animator>().speed = 0;
    }

    public void StartIntro() {
        PlayCameraAnimation();

        characters_aimations.SetSailorAndLover();
        
    }

    public void StartIntroSentences() {
        list_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("menu_questions", "Q4_INTRO_SENTENCES");
        Singleton.Instance.UIIntro.ShowSentences(list_sentences, IntroFinished);
    }

    void IntroFinished() {
        Debug.Log("IntroFinished");

        if (OnIntroFinished != null) {
            OnIntroFinished.Invoke();
        }
    }

}
