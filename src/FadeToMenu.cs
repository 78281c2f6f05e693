/*
 * When the sibling SBasicTrigger fires, this fades the screen to black through the UI fade manager
 * and passes a callback that loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeToMenu : MonoBehaviour
{
    SBasicTrigger trigger;
    private void Start()
    {
        trigger = GetComponent<SBasicTrigger>();
        trigger.OnTriggerEnterEvent.AddListener(FadeOut);
    }

    private void FadeOut()
    {
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, GoToMenu, BASIC_COLORS.BLACK);
    }

    private void GoToMenu()
    {
        SceneManager.LoadScene(0);
    }
}
