/*
 * Forwards a UI answer button's configured index to the new-game flow when clicked.
 */
using UnityEngine;

public class SMainMenuAnswer : MonoBehaviour
{
    [SerializeField]
    private int index_answer = 0;

    public void OnClickAnswer()
    {
        SMainMenuSingleton.Instance.MainMenuNewGameLogic.ClickOnAnswer(index_answer);
    }
}
