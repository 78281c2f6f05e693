/*
 * Runs one inquisition totem conversation. An interaction at the right height rebuilds the intro
 * tale from the branch-selected text file and the archipelago's recorded answers, turns the player
 * toward the totem, blocks the character and shows the sentences; when they end, ShowQAUI hands
 * over to qa_spot_handle to ask this totem's INQUISITION question. Once answered, QuestionAnswered
 * stops the talk, blocks interaction and after two seconds LogicAfterTalk completes the spot,
 * restores the character's animation and camera and moves the inquisition. Separately, entering
 * and leaving long distance switches STotemLook tracking, except while the character is blocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * @brief      Class for the Interaction with the Totem in the Archipelago
 */
public class SIOTotemInquisition : SIOBasicQA, IResetObject
{
	public enum TOTEM_STATE
	{
		SLEEP = 0,
		WAITING_ANSWER = 1,
		QUESTION_ANSWERED
	}

	[SerializeField]
	private STotemLook		totem_look;

	private Quaternion		initial_local_rotation;
	private IEnumerator anim_awake;
	private TOTEM_STATE actual_totem_state;
	[SerializeField]
	private GameObject		totem_mouth;
	[SerializeField]
	private GameObject particles_sleep;
	private bool entered_trigger = false;

	[SerializeField]
	private TYPE_ARCHIPELAGO my_archipelago;

	/// <summary>
	/// Exposes id_question, which also picks this totem's INQUISITION QA struct and the key of its
	/// fixed intro sentence.
	/// </summary>
	public int ID_Totem { get { return id_question; } }
	[SerializeField]
	private int id_question = 1;
	public UnityEngine.Events.UnityEvent OnStartConversation = new UnityEngine.Events.UnityEvent();

	[SerializeField]
	private List<GameObject> list_eyes = new List<GameObject>();

	protected override bool IsHeightDependant
	{
		get
		{
			return false;
		}
	}

	public override void Start()
	{
		// Falls back to searching the parent hierarchy when no STotemLook was assigned in the
		// inspector.
		if (totem_look == null)
		{
			InitializeTotemLook();
		}

		if (totem_look == null)
		{
			Debug.LogError("Totem doesnt have totem look");
		}

		InitializeTotemSpecialSentences();
		base.Start();
	}

	/// <summary>
	/// Emptied and refilled by InitializeTotemSpecialSentences at Start and again on each
	/// interaction.
	/// </summary>
	private List<string> intro_sentences = new List<string>();
	private List<string> outro_sentences = new List<string>();

	public override void InteractWithPlayer(SCharacterManager _character)
	{
		base.InteractWithPlayer(_character);

		// The base interaction has already run; when the character isn't at the same height, the
		// conversation isn't started.
		if (!CharacterSameHeight())
		{
			return;
		}

		// Rebuilt here so the tale uses the branch and QA data current at this moment, not those
		// from Start.
		InitializeTotemSpecialSentences();
		if (totem_mouth!=null)
		{
			// The mouth material's _IsTalking goes to 1 here and back to 0 in QuestionAnswered.
			totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 1);
		}
		//Player looks at the totem
		Singleton.Instance.CharacterInstructionSystem.LookAt(transform.position, 1.0f, 0);
		// ShowTotemIntroSentences is passed to the instruction system as the callback that opens
		// the conversation.
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(ShowTotemIntroSentences, 0);
		// Brings the character's Totems animator layer to full weight over 0.2 and sets the
		// talking flag; LogicAfterTalk reverses both.
		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 1, 0.2f );
		Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, true);
	}

	//Shows the sentences and not the answers yet
	public void ShowTotemIntroSentences()
	{
		// While the character stays BLOCKED, LongDistanceEnters and LongDistanceExits return
		// early, so the totem's look state is frozen during the talk.
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

		if (OnStartConversation != null)
		{
			OnStartConversation.Invoke();
		}

		AkSoundEngine.PostEvent("ETotemTalk", gameObject);
		if (totem_mouth != null)
		{
			totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 1);
		}

		// Makes this object the input receiver so its OnInput handlers can advance sentences;
		// ShowQAUI dequeues it again.
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);
		// ShowQAUI runs when the intro sentences end; the list is empty when the archipelago has
		// no recorded QA data.
		Singleton.Instance.UIConversation.ShowSentences(intro_sentences,	ShowQAUI, SUIConversation.TYPE_CONVERSATION.CONVERSATION, gameObject);
	}

	//Shows the sentences after answering the question
	private void ShowOutroSentences()
	{
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);
		Singleton.Instance.UIConversation.ShowSentences(outro_sentences, LogicAfterTalk, SUIConversation.TYPE_CONVERSATION.CONVERSATION, gameObject);
	}

	private void InitializeTotemSpecialSentences()
	{
		intro_sentences.Clear();
		outro_sentences.Clear();
		GetArchipelagoTale(ref intro_sentences);
	}

	/// <summary>
	/// Fills intro_sentences with one fixed sentence and then one tale sentence per recorded answer
	/// for my_archipelago. Example: id_question 2 and one record with question 4 and answer 3 read
	/// key F2_FIXED_SENTENCE, entry sentence1, then key T4_MODULAR_TALE, entry sentence3.
	/// </summary>
	private void GetArchipelagoTale(ref List<string> _intro_sentences)
	{
		//Select which files of archipelago to take out
		SQABranchManager.BRANCHTYPE actual_branch = Singleton.Instance.QABranchManager.branch_selected;
		string archipelago_path = string.Empty;
		List<QAData> qa_data_matching_archipelago = Singleton.Instance.QAManager.GetQADataByArchipelagoType(my_archipelago);

		// With no recorded data for this archipelago the list stays empty, without even the fixed
		// sentence.
		if (qa_data_matching_archipelago.Count == 0)
		{
			return;
		}

		// NONE uses the solo tale just like SOLO; any other value leaves archipelago_path empty.
		switch (actual_branch)
		{
			case SQABranchManager.BRANCHTYPE.SOLO:
			archipelago_path = "inquisition_tale_solo";
			break;
			case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
			archipelago_path = "inquisition_tale_heartbroken";
			break;
			case SQABranchManager.BRANCHTYPE.COUPLE:
			archipelago_path = "inquisition_tale_couple";
			break;
			case SQABranchManager.BRANCHTYPE.NONE:
			archipelago_path = "inquisition_tale_solo";
			break;
		}

		//Intro sentence:

		string intro_sentence = Singleton.Instance.TextManager.GetText(archipelago_path,
			"F" + id_question + "_FIXED_SENTENCE",
			"sentence1");
		intro_sentences.Add(intro_sentence);

		//Loop for each of the answers to all questions:
		for (int i = 0; i < qa_data_matching_archipelago.Count; ++i)
		{
			string answer_sentence = Singleton.Instance.TextManager.GetText(archipelago_path,
				"T" + qa_data_matching_archipelago[i].question + "_MODULAR_TALE",
				"sentence" + qa_data_matching_archipelago[i].answer);
			intro_sentences.Add(answer_sentence);
		}
	}

	/// <summary>
	/// Releases the conversation's input receiver before the question takes over; StartQA enqueues
	/// the spot handler as the new receiver.
	/// </summary>
	protected override void ShowQAUI()
	{
		Singleton.Instance.InputManager.DequeReceiver();
		Singleton.Instance.QAUIManager.SetFollowObjectQuestions(this.gameObject, SQAUIManager.TYPE_QUESTION.TOTEM);

		// my_qa_structure is the INQUISITION struct set in InitializeQAStruct; StartQA does
		// nothing if that handler already started a question.
		qa_spot_handle.StartQA(my_qa_structure);

		Singleton.Instance.QAUIManager.OverrideShowTwitterButton(false);
	}

	public override void LongDistanceEnters()
	{
		// A blocked character means a conversation is running, so neither the base handling nor
		// the look toggle runs.
		if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.BLOCKED)
		{
			return;
		}

		base.LongDistanceEnters();

		if (totem_look != null)
		{
			totem_look.HasToLook(true);
		}
	}

	public override void LongDistanceExits()
	{
		if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.BLOCKED)
		{
			return;
		}

		if (totem_look != null)
		{
			totem_look.HasToLook(false);
		}

		base.LongDistanceExits();
	}

	/// <summary>
	/// Searches the parent's children, then the grandparent's; totem_look stays null if neither has
	/// an STotemLook or there is no parent.
	/// </summary>
	private void InitializeTotemLook()
	{
		if (transform.parent)
		{
			totem_look = transform.parent.GetComponentInChildren<STotemLook>();
		}

		if (totem_look == null && transform.parent != null && transform.parent.parent != null)
		{
			totem_look = transform.parent.parent.GetComponentInChildren<STotemLook>();
		}
	}

	public override void InitializeQAStruct()
	{
		// The struct is chosen by id_question before the base initialization runs.
		my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.INQUISITION, id_question);
		base.InitializeQAStruct();
	}

	/// <summary>
	/// Replaces the immediate base completion: fades the talk sound out over 1000 ms, closes the
	/// mouth and after two seconds runs LogicAfterTalk, which calls base.QuestionAnswered.
	/// </summary>
	public override void QuestionAnswered()
	{
		//The Totem can't be asked again after the dialogue
		AkSoundEngine.ExecuteActionOnEvent("ETotemTalk", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp3);
		if (totem_mouth != null)
		{
			totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 0);
		}
		Singleton.Instance.WorldInteraction.ForceRefresh(true);
		StartCoroutine(WaitAnimTalk());
		actual_totem_state = TOTEM_STATE.QUESTION_ANSWERED;
		BlockInteract();
	}

	public void LogicAfterTalk()
	{
		// The base completion happens here, two seconds after the answer, instead of in
		// QuestionAnswered.
		base.QuestionAnswered();
		object_data.is_completed_data.is_completed = true;
		Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0, 0.2f );
		Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, false);
		Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
		Singleton.Instance.WorldInteraction.ForceRefresh(true);
		Singleton.Instance.InquisitionManager.MoveInquisition();
		AkSoundEngine.PostEvent("ETotemDisappear", gameObject);
	}

	private void ReturnToNormal()
	{

	}

	/// <summary>
	/// Input messages arrive here while this object is the queued receiver, and each of the three
	/// advances the conversation.
	/// </summary>
	void OnInputButtonADown()
	{
		ForceNextSentence();
	}

	void OnInputUseDown()
	{
		ForceNextSentence();
	}

	void OnInputClickDown()
	{
		ForceNextSentence();
	}

	void ForceNextSentence()
	{
		Singleton.Instance.UIConversation.ForceNextSentence();
	}

	IEnumerator WaitAnimTalk()
	{
		// WaitForSeconds counts scaled time, so the delay stretches or pauses with Time.timeScale.
		yield return new WaitForSeconds(2.0f);
		LogicAfterTalk();
	}

	/// <summary>
	/// The IResetObject hooks are empty, so a reset leaves this totem's state as it is.
	/// </summary>
	public void PostReset()
	{
	}


	public void PreReset()
	{
	}

	public void Reset()
	{
	}
}
