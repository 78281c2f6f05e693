/*
 * State that guides the player character to the animal's nearer side to pet it. EnterState picks
 * the side, checks for terrain there, and queues move and look instructions. When those finish,
 * ChangeToPetAnimal starts the pet animations and a timed coroutine that ends the session.
 * pet_session counts exits, so the coroutine can tell whether the state was left before its time
 * ran out.
 */
using UnityEngine;
using System.Collections;
public class SAiBasePet: SAiBaseState {
    /// <summary>
    /// This is incremented on every ExitState, and each coroutine compares it with the value it
    /// captured at its start.
    /// </summary>
    int pet_session = 0;
    public SAiBasePet()
    {
    }
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.PET;
        }
    }
    public override void EnterState()
    {

        Debug.Log("Enter pet");
        base.EnterState();

        Vector3 player_pos = Singleton.Instance.CharacterController.transform.position;
        // The two candidate spots sit half of transform.right to either side. The right spot wins
        // only when it is strictly closer to the player, so ties go left.
        Vector3 right_pet_pos = transform.position + transform.right / 2;
        Vector3 left_pet_pos = transform.position - transform.right / 2;
        bool choose_right;
       
        choose_right = ((right_pet_pos - player_pos).magnitude < (left_pet_pos - player_pos).magnitude);
        Vector3 final_pos;
        if (choose_right)
        {
            final_pos = right_pet_pos;
            Singleton.Instance.CharacterInstructionSystem.LookAt(right_pet_pos, 0.2f);
            switch (animal_data.animal_type)
            {
                case SAnimalData.ANIMALTYPE.OWL:
                 
                    // Owls get a further third of transform.right outward, so the total offset is
                    // 5/6 of transform.right.
                    final_pos +=transform.right/3;
                    break;
            }
        }
        else
        {
            final_pos = left_pet_pos;
            Singleton.Instance.CharacterInstructionSystem.LookAt(left_pet_pos, 0.2f);
            switch (animal_data.animal_type)
            {
                case SAnimalData.ANIMALTYPE.OWL:
                    final_pos -= transform.right/3;
                    break;
            }
        }

        // The ray starts 0.1 above the spot and reaches 0.5 down, testing only the IslandTerrain
        // layer. If no terrain is found under the spot, petting is abandoned.
        if (!Physics.Raycast(final_pos + Vector3.up * 0.1f, Vector3.down, 0.5f, 1 << LayerMask.NameToLayer("IslandTerrain")))
        {
            // The exit waits a frame because ChangeAiState assigns PET as current only after this
            // EnterState returns. An immediate switch to IDLE would be overwritten.
            StartCoroutine(CantPetExit());
        }
        else
        {
            Singleton.Instance.CharacterInstructionSystem.MoveTo(final_pos, 2.5f);
            Singleton.Instance.CharacterInstructionSystem.LookAt(gameObject.transform.position, 0.1f);
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(ChangeToPetAnimal);
        }
    }
    void ChangeToPetAnimal()
    {
        // Any animal type that is not listed falls back to the shitter trigger.
        int hash_to_use = 0;
        switch (animal_data.animal_type)
        {
            case SAnimalData.ANIMALTYPE.SHITTER:
                hash_to_use = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_shitter_trigger;
                break;
            case SAnimalData.ANIMALTYPE.OWL:
                hash_to_use = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_owl_trigger;
                break;
            default:
                hash_to_use = Singleton.Instance.AnimatorManager.AnimatorHashId.pet_shitter_trigger;
                break;
        }
        Singleton.Instance.AnimatorManager.SetSpecificTrigger(hash_to_use);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PETANIMAL);
        StartCoroutine(WaitAndGoToIdle());
        Singleton.Instance.UI_Manager.SetVisibleInteract(false,TYPE_UI_INTERACT.PET, true, true);
        // Pet is set after the character's state change, and the coroutine clears it again on both
        // of its paths.
        basic_logic.AnimManager.SetPetBool(true);
        basic_logic.BaseMovement.StopMoving();
    }
   
    public override void ExitState()
    {
        base.ExitState();
        pet_session++;
        Singleton.Instance.WorldInteraction.ForceRefresh();
        Singleton.Instance.UI_Manager.SetVisibleInteract(true, TYPE_UI_INTERACT.PET, true, true);
    }
    IEnumerator WaitAndGoToIdle()
    {
        // Example: a session starting at 2 sees 3 if the state exited during the wait.
        int session = pet_session;
        yield return new WaitForSeconds(animal_data.time_pet);
        if (session != pet_session)
        {
            // The animal left PET early: only the petting is undone, and the character handed back.
            basic_logic.AnimManager.SetPetBool(false);
            if (Singleton.Instance.CharacterManager.CharacterStateEnum == SCharacterBaseState.CHARACTER_STATE.PETANIMAL)
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            yield break;
        }
        // ChangeAiState runs ExitState, which increments pet_session, but the check above has
        // already passed.
        basic_logic.ChangeAiState(AI_STATE.IDLE);
        basic_logic.AnimManager.SetPetBool(false);
        // The cast requires the logic to be a SAIBasicAnimal; any other subclass throws
        // InvalidCastException here.
        SAIBasicAnimal shit_logic = (SAIBasicAnimal)basic_logic;
        Singleton.Instance.SpeechBubbleManager.ShowEmoji("Happy", shit_logic.SkinnedMesh, SSpeechBubble.COLOR_BUBBLE.WHITE);
        AkSoundEngine.PostEvent("EShiterLove", gameObject);
        shit_logic.PlayLoveParticles();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
       
    }
    IEnumerator CantPetExit()
    {
        yield return null;
        Singleton.Instance.CharacterInstructionSystem.StopExecutions();
        basic_logic.ChangeAiState(AI_STATE.IDLE);
    }
}
