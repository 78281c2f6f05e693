/*
 * Plays a guardian or pimpollo conversation. On interaction it fetches the sentence list from
 * TextManager by key and shows it through UIConversation. It also blocks movement, queues this
 * object as input receiver and turns the player toward it. OnFinishedSentences reverses these
 * steps, after a 2.5 s stand-up delay when sit_player is set. The reward is shown when
 * UIConversation raises OnScentenceHasWord. Sleep, WakepUp and LoadPimpolloFinished toggle a Sleep
 * bool and the sleep particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SIOConversation : IOBasicObject
{

    #region PUBLIC VARIABLES
    public ObjectAsset reward_asset;
    public GameObject object_to_give;

    public List<string> list_sentences = new List<string>();
    public int reward_line = 99;

    public CONVERSATION_TYPE conversation_type;
    public string sentence_key;
    public UnityEvent OnFinishedSentencesEvent;
    #endregion

    #region SERIALIZABLE VARIABLES
    [SerializeField]
    private string sound_name = "EGuardianTalk";
    [SerializeField]
    private bool reward_appear_over_player = true;
    [SerializeField]
    private bool sit_player;
    [SerializeField]
    private string sentence_key_gamepad;
    #endregion

    #region PRIVATE VARIABLES
    private Animator anim_manager;
    private ParticleSystem sleep_particles;


    #endregion

    #region GETTERS
    public override TYPE_UI_INTERACT TypeInteractUI { get { return TYPE_UI_INTERACT.QUESTIONS; } }

    public Animator AnimManager { get { return anim_manager; } }

    protected override bool IsHeightDependant { get { return false; } }
    #endregion

    // Use this for initialization
    void Awake()
    {
        // Requires an Animator on the parent; the sleep particles are the first ParticleSystem
        // under that Animator's object.
        anim_manager = transform.parent.GetComponent<Animator>();
        sleep_particles = anim_manager.GetComponentInChildren<ParticleSystem>();
        if (sleep_particles != null)
        {
            sleep_particles.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The override is empty, so the base Start is never reached for this class.
    /// </summary>
    public override void Start()
    {

    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;

        string sentence = sentence_key;

        // The gamepad key replaces sentence_key only when it is set and the active input is a
        // gamepad.
        if (!string.IsNullOrEmpty( sentence_key_gamepad)) {

            if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
            {
                sentence = sentence_key_gamepad;

            }
            else {
                sentence = sentence_key;
            }
        }


        // Any other conversation type leaves list_sentences as it was, so the inspector list or a
        // previously fetched one is shown.
        switch (conversation_type)
        {

            case CONVERSATION_TYPE.PIMPOLLO:
                list_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("pimpollo_sentences", sentence);
                break;

            case CONVERSATION_TYPE.GUARDIAN:
                list_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("conversations", sentence);
                break;
        }


        // When nothing is found movement is unblocked again before returning, because
        // IsMovementBlocked was set above.
        if (list_sentences.Count == 0)
        {
            Debug.LogError("Conversation not found");
            Singleton.Instance.CharacterManager.IsMovementBlocked = false;
            return;
        }

        if (anim_manager != null)
        {
            anim_manager.SetTrigger("Talk");
        }

        // Listener is removed in ShowGivenItem or when the sentences finish, so the reward is given
        // at most once per listener added.
        Singleton.Instance.UIConversation.OnScentenceHasWord.AddListener(ShowGivenItem);
        Singleton.Instance.UIConversation.ShowSentences(list_sentences, OnFinishedSentences, SUIConversation.TYPE_CONVERSATION.CONVERSATION, gameObject, reward_line);

        if (sound_name != string.Empty)
        {
            AkSoundEngine.PostEvent(sound_name, gameObject);
        }

        // The look-at is queued first; the callback passed to StartExecutions then picks the
        // talking state.
        Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 1f, 0.0f);

        Singleton.Instance.CharacterInstructionSystem.StartExecutions(ChangeToTalkingGuardians, 0.0f);
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        // The conversation cannot be restarted while it runs; AfterStandUp keeps interaction off
        // afterwards.
        BlockInteract();
        base.InteractWithPlayer(_character);
    }

    private void OnFinishedSentences()
    {
        // The listener is removed first, so a word event raised after the end cannot give the
        // reward.
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(ShowGivenItem);
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;

        if (sit_player)
        {
            StartCoroutine(WaitStandUp());
        }
        else {
            AfterStandUp();
        }

        if(OnFinishedSentencesEvent != null) {
            OnFinishedSentencesEvent.Invoke();
        }

        if (anim_manager != null)
        {
            anim_manager.SetTrigger("FinishTalk");
        }

        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.talking_guardians, false);


        if (sound_name != string.Empty)
        {
            // Stops the talk sound with a 500 ms exponential fade instead of cutting it.
            AkSoundEngine.ExecuteActionOnEvent(sound_name,AkActionOnEventType.AkActionOnEventType_Stop, gameObject,500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        }
    }

    IEnumerator WaitStandUp()
    {
        // With sit_player set, the normal state, camera and input return only after 2.5 s.
        yield return new WaitForSeconds(2.5f);
        AfterStandUp();
    }

    private void AfterStandUp()
    {
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.InputManager.DequeReceiver();
        // Each conversation plays once; only WakepUp sets CanInteract back to true.
        CanInteract = false;
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

    }

    private void ChangeToTalkingGuardians()
    {
        if (sit_player)
        {
            // Seated conversations use TALKING_GUARDIANS; the others only block the character.
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.TALKING_GUARDIANS);

        }
        else
        {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

        }
    }

    /// <summary>
    /// The A button, use key and click all advance to the next sentence.
    /// </summary>
    private void OnInputButtonADown()
    {
        ForceNextSentence();
    }

    private void OnInputUseDown()
    {
        ForceNextSentence();
    }

    private void OnInputClickDown()
    {
        ForceNextSentence();

    }

    private void ForceNextSentence()
    {
        Singleton.Instance.UIConversation.ForceNextSentence();
    }

    private void ShowGivenItem()
    {

        // Object, asset and placement flag go unchanged to RewardObjectManager, with this
        // transform as the source.
        Singleton.Instance.RewardObjectManager.ShowGivenItem(object_to_give, reward_asset, transform, reward_appear_over_player);

        if (anim_manager != null)
        {
            anim_manager.SetTrigger("GiveItem");
        }
        Singleton.Instance.UIConversation.OnScentenceHasWord.RemoveListener(ShowGivenItem);


    }

    public void Sleep()
    {
        AnimManager.SetBool("Sleep",true);
        // A sleeping speaker cannot be talked to until WakepUp runs.
        CanInteract = false;

        if (sleep_particles != null)
        {
            sleep_particles.gameObject.SetActive(true);
            sleep_particles.Play();
        }


    }

    [ContextMenu("WakeUp")]
    public void WakepUp()
    {
        AnimManager.SetBool("Sleep", false);
        CanInteract = true;

        if (sleep_particles != null)
        {
            sleep_particles.gameObject.SetActive(false);
        }
    }

    public void LoadPimpolloFinished() {

        // Unlike WakepUp, this leaves CanInteract unchanged.
        AnimManager.SetBool("Sleep", false);

        if (sleep_particles!= null)
        {
           sleep_particles.gameObject.SetActive(false);
        }
    }
}
