/*
 * A reflection spot: interacting walks the player to init_anim_position and sits them down,
 * blocked, with colliders and gravity off and the Spot layer raised. It also shows a ghost
 * matching the lover's gender at the PosGhost marker. Questions come at random from the INSIDE
 * set, and only until they have been answered once; tweeting is enabled. QuestionAnswered, or the
 * B button after answering, hides the ghost and undoes the sitting state.
 */
using UnityEngine;
using UnityEngine.Events;

public class SIOReflexion : SIOBasicQA
{
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.QUESTIONS; } }

    protected override bool IsHeightDependant { get { return false; } }

    [SerializeField] Transform cam_shot;
    /// <summary>
    /// Used both as the walk target and as the exact position and rotation the player is snapped to
    /// when sitting.
    /// </summary>
    [SerializeField] Transform init_anim_position;

    /// <summary>
    /// A new ghost is generated on each interaction; QuestionAnswered and OnInputButtonBDown hide
    /// the latest one.
    /// </summary>
    SGhostCharacter wife_ghost;

    public override void Start()
    {
        // Set before base.Start so IOBasicTweet is allowed for this spot.
        can_tweet = true;
        base.Start();
    }

    /// <summary>
    /// Funcion que instancia el fantasma y envia toda la funcionalidad necesaria
    /// </summary>
    void CreateGhost()
    {
        // MALE and FEMALE map directly; any other LoverGender value gives a NONBINARY ghost.
        if(Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, transform.position);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, transform.position);
        }
        else
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, transform.position);
        }


        //Colocar en la posicion que tocca
        Transform pos_ghost = TGScriptUtils.GetFirstTransformInChildsByTag(transform.parent, "PosGhost", true);
        // Without a PosGhost-tagged child under the parent, the ghost stays where it was
        // generated, at this object's position.
        if (pos_ghost != null)
        {
            wife_ghost.transform.rotation = pos_ghost.rotation;
            wife_ghost.transform.position = pos_ghost.position;
        }

        wife_ghost.GhostAnimator.SetBool("SpotSwing", true);
        wife_ghost.Show();
    }

    public override void CameraBehaviour()
    {
        base.CameraBehaviour();
        // Once the questions are answered, a new interaction still sits the player but shows no
        // UI. OnInputButtonBDown, which acts only in that case, then undoes the sitting state.
        if (!are_questions_answered)
        {
            ShowQAUI();
        }
    }

    public override void CharacterBehaviour()
    {
        base.CharacterBehaviour();

        Singleton.Instance.CharacterInstructionSystem.MoveTo(init_anim_position.position, 2f, 0f);
        // CharacterSitDown is passed as the completion callback, so the queued MoveTo is executed
        // first.
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(CharacterSitDown, 0f);
    }

    void CharacterSitDown()
    {
        Singleton.Instance.AnimatorManager.SetSpeedInput(0.01f);

        //Character to blocked
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

        // Colliders and gravity are switched off here and switched back on only in
        // QuestionAnswered or OnInputButtonBDown.
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);

        Singleton.Instance.CharacterController.SetPosition(init_anim_position.position);
        Singleton.Instance.CharacterController.transform.rotation = init_anim_position.rotation;


        //Animator around character
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Spot"], 1f, 1f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, true);
    }

    public override void InitializeQAStruct()
    {
        base.InitializeQAStruct();
        if (!are_questions_answered)
        {
            // After answering, the previous structure is kept and not re-drawn.
            my_qa_structure = Singleton.Instance.QAManager.GetRandomQAStruct(SQAManager.QATYPE.INSIDE);
        }
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        // The ghost is created after the base has set up input, questions, camera and the walk.
        CreateGhost();
    }

    protected override void ShowQAUI()
    {
        base.ShowQAUI();
        // Unlike the totem, the follow target is set after StartQA and points at the character
        // mesh.
        Singleton.Instance.QAUIManager.SetFollowObjectQuestions(Singleton.Instance.CharacterController.GOCharacterMesh, SQAUIManager.TYPE_QUESTION.SPOT);
    }

    /// <summary>
    /// The sitting teardown runs before the base call, which then unblocks input and movement and
    /// dequeues the input receiver.
    /// </summary>
    public override void QuestionAnswered()
    {
        //Hacer algo cuando se acaban las preguntas
        wife_ghost.Hide();

        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        //Character To normal
        //Animator around character
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Spot"], 0f, 1f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, false);

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.CharacterController.UseGravity(true);

        base.QuestionAnswered();
    }

    public override void LongDistanceEnters()
    {
        base.LongDistanceEnters();
    }

    public override void LongDistanceExits()
    {
        base.LongDistanceExits();
    }

    /// <summary>
    /// Repeats QuestionAnswered's teardown without firing OnQAAnswered. It also unblocks input and
    /// movement and dequeues the input receiver itself.
    /// </summary>
    public void OnInputButtonBDown()
    {
        if (are_questions_answered)
        {
            //Hacer algo cuando se acaban las preguntas
            wife_ghost.Hide();

            Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
            //Character To normal
            //Animator around character
            Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Spot"] , 0f , 1f);
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, false);

            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

            Singleton.Instance.CharacterManager.SetCharacterColliders(true);
            Singleton.Instance.CharacterController.UseGravity(true);

            Singleton.Instance.CharacterManager.IsInputBlocked = false;
            Singleton.Instance.CharacterManager.IsMovementBlocked = false;

            Singleton.Instance.InputManager.DequeReceiver();
        }
    }
}
