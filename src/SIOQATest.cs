/*
 * A question totem for SIOBasicQA's interaction flow. Entering its trigger passes on only when the
 * player is at the right height and has the needed object equipped. The base InteractWithPlayer
 * calls InitializeQAStruct, then CameraBehaviour, so the question chosen by branch and id_question
 * is ready when ShowQAUI passes it on. This override turns the player toward the totem and raises
 * the Totems animator layer. Answering waits 2 seconds, then LogicAfterTalk releases the player
 * and returns the totem to WAITING_ANSWER, so it can be asked again. ShowGivenItem spawns a reward
 * that flies to the player and grants reward_asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SIOQATest : SIOBasicQA, IResetObject
{
    /// <summary>
    /// Prefab spawned 2 units above the totem by ShowGivenItem; when null, a debug sphere is
    /// created instead.
    /// </summary>
    [SerializeField] GameObject object_to_give;
    /// <summary>
    /// Its obj is added to the inventory as soon as the reward object starts moving, not when it
    /// arrives.
    /// </summary>
    [SerializeField] ObjectAsset reward_asset;
    [SerializeField] int id_question = 1;

    //Evento para saber cuando se empieza la conversacion
    public UnityEvent OnStartConversation = new UnityEvent();

    /// <summary>
    /// Set to QUESTION_ANSWERED while the 2 second talk wait runs and back to WAITING_ANSWER in
    /// LogicAfterTalk. TotemReceivesEnergy reads it to decide whether to re-enable interaction.
    /// </summary>
    TOTEM_STATE actual_totem_state = TOTEM_STATE.WAITING_ANSWER;
    public enum TOTEM_STATE
    {
        SLEEP,
        WAITING_ANSWER,
        QUESTION_ANSWERED
    }

    public int TotemID { get { return id_question; } } //TotemQuestions needs the number of the totem answered. To update to the next once the player has finished

    protected override bool IsHeightDependant { get { return false; } }

    public void Awake()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Showing the UI from here relies on the base order: InitializeQAStruct has already filled
    /// my_qa_structure when ShowQAUI hands it to StartQA.
    /// </summary>
    public override void CameraBehaviour()
    {
        base.CameraBehaviour();
        ShowQAUI();
    }

    /// <summary>
    /// Function in charge or initializing the question struct
    /// </summary>
    public override void InitializeQAStruct()
    {
        // With no branch chosen, the BRANCH set is used; otherwise the set named by the selected
        // branch is used. For example, COUPLE with id_question 1 asks question 1 of the COUPLE
        // set.
        if(Singleton.Instance.QABranchManager.branch_selected != SQABranchManager.BRANCHTYPE.NONE)
        {
            switch (Singleton.Instance.QABranchManager.branch_selected)
            {
                case SQABranchManager.BRANCHTYPE.SOLO:

                    my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.SOLO , id_question);
                    break;
                case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
                    my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.HEARTBROKEN , id_question);
                    break;
                case SQABranchManager.BRANCHTYPE.COUPLE:
                    my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.COUPLE, id_question);
                    break;
                case SQABranchManager.BRANCHTYPE.NONE:
                    my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.OUTSIDE, id_question);
                    break;
            }
        }
        else
        {
            my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.BRANCH, id_question);
        }
        base.InitializeQAStruct();
        
    }

    /// <summary>
    /// The player is not released here. The state is set at once, and the base release runs only
    /// after WaitAnimTalk's 2 seconds.
    /// </summary>
    public override void QuestionAnswered()
    {
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        StartCoroutine(WaitAnimTalk());
        actual_totem_state = TOTEM_STATE.QUESTION_ANSWERED;

    }

    IEnumerator WaitAnimTalk()
    {
        yield return new WaitForSeconds(2f);

        LogicAfterTalk();
    }

    /// <summary>
    /// base.QuestionAnswered fires OnQAAnswered, unblocks input and movement, returns the character
    /// to NORMAL and dequeues this input receiver. The rest turns off the talk pose, restores the
    /// camera and resets the totem and its spot handle to accept another answer.
    /// </summary>
    public void LogicAfterTalk()
    {
        base.QuestionAnswered();
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0f, .2f);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, false);

        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);

        //Necesario para que cambie el mensaje a siguiente totem... 
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        CanInteract = true;

        actual_totem_state = TOTEM_STATE.WAITING_ANSWER; //vuelve a posicion de espera

        QASpotHandle.answered = false;
    }

    /// <summary>
    /// The base returns early when the height check fails, but that return does not stop this
    /// override, so the check is repeated to avoid starting a conversation from below.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);

        if (!CharacterSameHeight())
        { return; }

        if (OnStartConversation != null)
            OnStartConversation.Invoke();
       
        Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 1f, 0f);
        // The LookAt instruction is only queued; StartExecutions runs it, here with no completion
        // callback.
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(null, 0f);

        // The Totems layer weight goes to 1 here and back to 0 in LogicAfterTalk, with the
        // talking_totem bool paired the same way.
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 1f, .2f);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, true);
    }

    /// <summary>
    /// The follow target is set before the base StartQA, and the Twitter button is hidden after it.
    /// </summary>
    protected override void ShowQAUI()
    {
        Singleton.Instance.QAUIManager.SetFollowObjectQuestions(gameObject, SQAUIManager.TYPE_QUESTION.TOTEM);
        base.ShowQAUI();
        Singleton.Instance.QAUIManager.OverrideShowTwitterButton(false);
    }

    /// <summary>
    /// Returns a new transform 17 units beyond the player, on the horizontal line from the totem
    /// through the player, and 17 units up, facing the totem. For example, totem (0,5,0) and player
    /// (3,0,4) give direction (0.6,0,0.8) and position (13.2,17,17.6). Each call creates a new
    /// GameObject, which the caller owns.
    /// </summary>
    Transform CalculateBackPosition()
    {
        // Distancia horizontal
        int total_distance = 17;

        // Distancia total
        int distance = 17;
        // Posicion del totem
        Vector3 o_pos = transform.position;
        // Posicion del player
        Vector3 p_pos = Singleton.Instance.CharacterController.transform.position;

        //Buscamos la posicion por delante del personaje
        float y_dif = o_pos.y - p_pos.y;
        // Lifting the player to the totem's height removes the vertical difference, so dir is
        // horizontal.
        Vector3 pos_front = p_pos + new Vector3(0, y_dif, 0);
        Vector3 dir = Vector3.Normalize(pos_front - o_pos);
        Vector3 final_pos = p_pos + dir * total_distance + new Vector3(0, distance, 0);

        //Creamos el aux transform en el que vamos a devolver el destino
        Transform final_transform = new GameObject("aux_calculate_pos").transform;
        final_transform.position = final_pos;
        final_transform.LookAt(o_pos);
 
        return final_transform;
    }
    
    /// <summary>
    /// The IResetObject hooks are empty, so a reset leaves this totem's state as it is.
    /// </summary>
    public void PreReset()
    {}

    public void Reset()
    {}

    public void PostReset()
    {}

    public override void OnTriggerEnter(Collider _object)
    {
        if (CharacterSameHeight() && IsObjectNeededEquipped())
        {
            base.OnTriggerEnter(_object);
        }
    }

    /// <summary>
    /// Re-enables interaction unless an answer is still in its 2 second wait.
    /// </summary>
    void TotemReceivesEnergy()
    {
        if(actual_totem_state != TOTEM_STATE.QUESTION_ANSWERED)
        {
            CanInteract = true;
        }
    }

    public void ShowGivenItem()
    {
        if (object_to_give != null)
        {
            GameObject go_obj = Instantiate(object_to_give, transform.position + Vector3.up * 2, Quaternion.identity);
            StartCoroutine(MoveObjectGiven(go_obj));
        }
        else
        {
            GameObject go_obj = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere, transform.position + Vector3.up * 2, .5f, false, true);
            StartCoroutine(MoveObjectGiven(go_obj));
        }
    }


    /// <summary>
    /// time_passed grows at half real time. The object reaches the player after about 2 seconds,
    /// then tracks the player's head because Lerp clamps. After about 4 seconds it triggers
    /// Disappear and disables its particles, and after about 10 seconds it is destroyed.
    /// </summary>
    IEnumerator MoveObjectGiven(GameObject _go)
    {
        //Add inventory object
        if(reward_asset != null)
        {
            Singleton.Instance.InventoryManager.AddObjectToInventory(reward_asset.obj);
        }

        //Buscar posicion inicial
        Vector3 start_pos = _go.transform.position + (Singleton.Instance.CharacterController.transform.position - transform.position).normalized * 1.5f;

        //Movemos hacia el jugador
        Vector3 target_pos = Singleton.Instance.CharacterController.transform.position + (Vector3.up * 2);

        float time_passed = 0;

        ParticleSystem[] particle_list = _go.GetComponentsInChildren<ParticleSystem>();

        while (true)
        {
            // The target is recomputed each frame, so the object follows a moving player.
            target_pos = Singleton.Instance.CharacterController.transform.position + Vector3.up * 2;

            time_passed += Time.deltaTime / 2;
            _go.transform.position = Vector3.Lerp(start_pos, target_pos, time_passed);

            yield return null;

            if (time_passed > 2f)
            {
                //Call animator
                if (_go.GetComponent<Animator>() != null)
                {
                    _go.GetComponent<Animator>().SetTrigger("Disappear");
                }
                //Cuando este encima del jugador lo desaparecemos

                for (int i = 0; i < particle_list.Length; i++)
                {
                    particle_list[i].gameObject.SetActive(false);
                }

                if (time_passed > 5f)
                {

                    Destroy(_go);
                    break;
                }
            }


        }

    }
}
