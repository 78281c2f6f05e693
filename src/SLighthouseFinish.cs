/*
 * Listens to the SBasicTrigger on the same object; when it fires, a black screen fade starts, and
 * its callback loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SLighthouseFinish : MonoBehaviour
{
    SBasicTrigger trigger;

	// Use this for initialization
	void Start ()
    {
        trigger = GetComponent<SBasicTrigger>();
        trigger.OnTriggerEnterEvent.AddListener(LogicFinish);
	}
	
	void LogicFinish()
    {
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, LoadMenu, BASIC_COLORS.BLACK);   
    }

    void LoadMenu()
    {
        SceneManager.LoadScene(0);
    }
}
