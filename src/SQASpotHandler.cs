/*
 * Drives one question spot. StartQA loads a QA struct into the shared QA UI, shows the question
 * and takes input, but only the first time, because answered is set on start. Answers unlock when
 * SQAUIManager.OnShowAnswers calls SetCanAnswerTrue. Holding Y/X/A on a gamepad or 1/2/3 otherwise
 * starts a fill on the matching answer bubble, with AnswerY, AnswerX or AnswerA as its callback.
 * Those route the choice to branch selection while no branch exists, to an inquisition follow-up
 * when a sibling SIOTotemInquisition exists, or to a normal recorded answer, and each path ends
 * with QuestionAnswered on the linked spot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQASpotHandler : MonoBehaviour
{
	[SerializeField]
	private bool can_answer = false;

	public bool CanAnswer
	{
		set
		{
			can_answer = value;
		}
	}

	/// <summary>
	/// Set by the first StartQA, not when an answer is picked, so later StartQA calls do nothing
	/// until something clears it.
	/// </summary>
	public bool answered = false;
	/// <summary>
	/// True while an answer button is held, which stops another button from starting a second fill.
	/// </summary>
	private bool filling_button = false;

	private SQAManager qa_manager;
	private SQAUIManager qa_ui_manager;

	private SQAManager.QAStruct my_qa_struct;

	/// <summary>
	/// Set through SetIOQA; the answer paths and OnInputSelectDown call into it, so it has to be
	/// assigned before a question starts.
	/// </summary>
	private SIOBasicQA linked_qa_spot;

	void Start()
	{
		qa_manager = Singleton.Instance.QAManager;
		qa_ui_manager = Singleton.Instance.QAUIManager;
		// The event is static, so this handler unlocks whenever the QA UI shows answers, whichever
		// spot started them.
		SQAUIManager.OnShowAnswers += SetCanAnswerTrue;
	}

	public void StartQA(SQAManager.QAStruct _struct)
	{
		if (!answered)
		{
			// Answers stay locked until OnShowAnswers fires for this question.
			can_answer = false;
			my_qa_struct = _struct;
			qa_ui_manager.SetQAStruct(_struct);
			qa_ui_manager.ShowQuestion();
			// This object becomes the input receiver, so the OnInput handlers below get the button
			// presses.
			Singleton.Instance.InputManager.EnqueReceiver(gameObject);

			answered = true;
		}
	}

	public void SetIOQA(SIOBasicQA _my_qa_spot)
	{
		linked_qa_spot = _my_qa_spot;
	}

	/// <summary>
	/// Gamepad Y, X, A and keys 1, 2, 3 map to answer indices 0, 1, 2, which drive the y, x and a
	/// UI answers.
	/// </summary>
	public void OnInputButtonYDown()
	{
		AnswerDown(0);
	}

	public void OnInputButtonYUp()
	{
		AnswerUp(0);
	}

	public void OnInputButtonXDown()
	{
		AnswerDown(1);
	}

	public void OnInputButtonXUp()
	{
		AnswerUp(1);
	}

	public void OnInputButtonADown()
	{
		AnswerDown(2);
	}

	public void OnInputButtonAUp()
	{
		AnswerUp(2);
	}

	public void OnInputNum1Down()
	{
		AnswerDown(0);
	}

	public void OnInputNum1Up()
	{
		AnswerUp(0);
	}

	public void OnInputNum2Down()
	{
		AnswerDown(1);
	}

	public void OnInputNum2Up()
	{
		AnswerUp(1);
	}

	public void OnInputNum3Down()
	{
		AnswerDown(2);
	}

	public void OnInputNum3Up()
	{
		AnswerUp(2);
	}

	void AnswerDown(int _index_answer)
	{
		// Ignores presses while another fill is running or before the answers are shown.
		if (filling_button || !can_answer)
		{
			return;
		}

		filling_button = true;

		// Both branches target the same y, x and a answers; only the button passed to StartLogic
		// depends on the input device.
		if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
		{
			switch (_index_answer)
			{
				case 0:
				qa_ui_manager.y.StartLogic(AnswerY, null, BUTTONS.BUTTON_Y);
				qa_ui_manager.y.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
				case 1:
				qa_ui_manager.x.StartLogic(AnswerX, null, BUTTONS.BUTTON_X);
				qa_ui_manager.x.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
				case 2:
				qa_ui_manager.a.StartLogic(AnswerA, null, BUTTONS.BUTTON_A);
				qa_ui_manager.a.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
			}
		}
		else
		{
			switch (_index_answer)
			{
				case 0:
				qa_ui_manager.y.StartLogic(AnswerY, null, BUTTONS.BUTTON_NUM_1);
				qa_ui_manager.y.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
				case 1:
				qa_ui_manager.x.StartLogic(AnswerX, null, BUTTONS.BUTTON_NUM_2);
				qa_ui_manager.x.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
				case 2:
				qa_ui_manager.a.StartLogic(AnswerA, null, BUTTONS.BUTTON_NUM_3);
				qa_ui_manager.a.GetComponentInParent<SSpeechBubble>().AnimFilling(true);
				break;
			}
		}
	}

	void AnswerUp(int _index_answer)
	{
		// Any release clears filling_button, even one from a different button than the one
		// filling.
		filling_button = false;

		switch (_index_answer)
		{
			case 0:
			qa_ui_manager.y.GetComponentInParent<SSpeechBubble>().AnimFilling(false);
			break;
			case 1:
			qa_ui_manager.x.GetComponentInParent<SSpeechBubble>().AnimFilling(false);
			break;
			case 2:
			qa_ui_manager.a.GetComponentInParent<SSpeechBubble>().AnimFilling(false);
			break;
		}
	}

	void AnswerY()
	{
		// No branch yet means this is the branch question; otherwise a SIOTotemInquisition under
		// the parent makes it a follow-up; else Y counts as OPTIMIST.
		if (Singleton.Instance.QABranchManager.branch_selected == SQABranchManager.BRANCHTYPE.NONE)
		{
			AnswerTotemBranchQuestion(0);
		}
		else if (transform.parent.GetComponentInChildren<SIOTotemInquisition>() != null)
		{
			//Inquisition has followup questions
			AnswerTotemInquisitionQuestion(0);
		}
		else
		{
			AnswerQuestion(SQAManager.ANSWERTYPE.OPTIMIST);
		}

		// These run even when the answer method above did nothing because can_answer was false.
		filling_button = false;
		qa_ui_manager.y.GetComponentInParent<SSpeechBubble>().AnimSelected();
	}

	void AnswerX()
	{
		if (Singleton.Instance.QABranchManager.branch_selected == SQABranchManager.BRANCHTYPE.NONE)
		{
			AnswerTotemBranchQuestion(1);
		}
		else if (transform.parent.GetComponentInChildren<SIOTotemInquisition>() != null)
         {
             //Inquisition has followup questions
             AnswerTotemInquisitionQuestion(1);
         }
         else
         {
             AnswerQuestion(SQAManager.ANSWERTYPE.INDIFERENT);
         }

		filling_button = false;
		qa_ui_manager.x.GetComponentInParent<SSpeechBubble>().AnimSelected();
	}

	void AnswerA()
	{
		if (Singleton.Instance.QABranchManager.branch_selected == SQABranchManager.BRANCHTYPE.NONE)
		{
			AnswerTotemBranchQuestion(2);
		}
		else if (transform.parent.GetComponentInChildren<SIOTotemInquisition>() != null)
         {
             //Inquisition has followup questions
             AnswerTotemInquisitionQuestion(2);
         }
         else
         {
             AnswerQuestion(SQAManager.ANSWERTYPE.PESIMIST);
         }

		filling_button = false;
		qa_ui_manager.a.GetComponentInParent<SSpeechBubble>().AnimSelected();
	}

	/// <summary>
	/// While this handler receives input, the select button calls the linked spot's IOBasicTweet.
	/// </summary>
	public void OnInputSelectDown()
	{
		linked_qa_spot.IOBasicTweet();
	}

	/// <summary>
	/// Maps OPTIMIST, INDIFERENT and PESIMIST to 1, 2 and 3. Example: X gives INDIFERENT and is
	/// recorded as answer 2 for the SIOTotem's TotemID and LetterID in the current archipelago.
	/// Without an SIOTotem nothing is recorded, but QuestionAnswered still runs.
	/// </summary>
	public void AnswerQuestion(SQAManager.ANSWERTYPE _answer_type)
	{
		if (can_answer)
		{

			// Drops the input that picked the answer and releases this receiver before the linked
			// spot reacts.
			Singleton.Instance.InputManager.IgnoreNextInput();
			Singleton.Instance.InputManager.DequeReceiver();
			qa_ui_manager.HideAnswersExceptOne(_answer_type);

			int totem_id = 0;
			int answer_number = 0;

			//Cache the totem id I'm going to answer
			if ((linked_qa_spot.GetComponent<SIOTotem>() != null))
			{
				totem_id = linked_qa_spot.GetComponent<SIOTotem>().TotemID;
			}

			//Save the answer the user has selected
			switch (_answer_type)
			{
				case SQAManager.ANSWERTYPE.OPTIMIST:
				answer_number = 1;
				break;
				case SQAManager.ANSWERTYPE.INDIFERENT:
				answer_number = 2;
				break;
				case SQAManager.ANSWERTYPE.PESIMIST:
				answer_number = 3;
				break;
			}

			if (linked_qa_spot.GetComponent<SIOTotem>() != null)
			{
				qa_manager.ReceiveAnswer(totem_id, answer_number, linked_qa_spot.GetComponent<SIOTotem>().LetterID, Singleton.Instance.ActualArchipelago.TypeArchipelago);
			}

			linked_qa_spot.QuestionAnswered();
		}
	}

	//Branch selection
	public void AnswerTotemBranchQuestion(int _id)
	{
		if (can_answer)
		{

			Singleton.Instance.InputManager.IgnoreNextInput();
			Singleton.Instance.InputManager.DequeReceiver();
			qa_ui_manager.HideAnswersExceptOne(_id);

			SQABranchManager.BRANCHTYPE type = SQABranchManager.BRANCHTYPE.NONE;
			//Select the branch depending on the answsers
			switch (_id)
			{
				case 0:
				Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.HEARTBROKEN);
				type = SQABranchManager.BRANCHTYPE.HEARTBROKEN;
				break;
				case 1:
				Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.COUPLE);
				type = SQABranchManager.BRANCHTYPE.COUPLE;
				break;
				case 2:
				Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.SOLO);
				type = SQABranchManager.BRANCHTYPE.SOLO;
				break;
			}

			Singleton.Instance.AnalyticsManager.SendCustomEvent("BranchSelected", new Dictionary<string, object> { { "Branch", type} });
			linked_qa_spot.QuestionAnswered();
		}
	}


	//Inquisition Followup questions
	public void AnswerTotemInquisitionQuestion(int _id)
	{
		if (can_answer)
		{

			Singleton.Instance.InputManager.IgnoreNextInput();
			Singleton.Instance.InputManager.DequeReceiver();

			qa_ui_manager.HideAnswersExceptOne(_id);
			switch (_id)
			{
				case 0:
				break;
				case 1:
				break;
				case 2:
				break;
			}

			// For an inquisition totem, this schedules its after-talk logic two seconds later.
			linked_qa_spot.QuestionAnswered();

			SIOTotemInquisition totem_inquisition = transform.parent.GetComponentInChildren<SIOTotemInquisition>();

			if (totem_inquisition != null)
			{
				//Send analytics
				Singleton.Instance.AnalyticsManager.SendCustomEvent("TotemInquisitionAnswered", new Dictionary<string, object> {
				   { "Totem", totem_inquisition.ID_Totem },
				   { "Answer", _id }
				}
				);
			}
		}

	}

	/// <summary>
	/// Handler for SQAUIManager.OnShowAnswers, subscribed in Start.
	/// </summary>
	public void SetCanAnswerTrue()
	{
		can_answer = true;
	}
}
