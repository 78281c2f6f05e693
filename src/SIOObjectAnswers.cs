/*
 * Opens the answer prompt when the player interacts: it shows the answers, registers itself as the
 * object that receives the result, hides the UI and blocks movement and input. RespondAnswer,
 * called with the chosen index, undoes those steps and turns interaction back on.
 */
using UnityEngine;

public class SIOObjectAnswers : IOBasicObject
{
    [SerializeField]
    SPrototypeAnswersManager answer_manager;
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);

        answer_manager.ShowAnswers();
        answer_manager.ObjectAnswers = this;


        Singleton.Instance.UI_Manager.HideAllUI();
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        Singleton.Instance.CharacterManager.IsInputBlocked = true;

        Singleton.Instance.CharacterManager.ResetInput();
        
        // Interaction stays disabled until RespondAnswer.
        CanInteract = false;
    }

    public void RespondAnswer(int _index_answer)
    {
        Debug.Log("Answer is "+_index_answer);
        Singleton.Instance.UI_Manager.ShowAllUI();
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        Singleton.Instance.CharacterManager.IsInputBlocked = false;


        CanInteract = true;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }
}
