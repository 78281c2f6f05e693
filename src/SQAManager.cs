/*
 * Serves question, answer and thought texts from the text manager and records the player's
 * answers. Random questions and thoughts are drawn without repetition from per-type id pools. An
 * empty pool is refilled with ids 1 to N, so every id comes up once before any repeats. Specific
 * questions are looked up by type and id, and inquisition texts come from a dictionary picked by
 * the currently selected branch. Each received answer is stored as QAData for the lookup methods
 * and also sent as an analytics event. The text manager is read in Start, so no text can be
 * fetched before then.
 */
using UnityEngine;
using System.Collections.Generic;

public class SQAManager : MonoBehaviour {

	private ANSWERTYPE actual_attitude;
	private STextManager text_manager;
	/// <summary>
	/// Every answer recorded by ReceiveAnswer, in arrival order. The With-lookups return the first
	/// match, so a question answered twice resolves to its earlier record.
	/// </summary>
	private List<QAData> answer_data_list = new List<QAData>();
	/// <summary>
	/// Pools of ids not yet drawn, one per type. An id is removed when drawn, and an empty pool is
	/// refilled on the next draw.
	/// </summary>
	private List<int> inside_ids = new List<int>();
	private List<int> outside_ids = new List<int>();
	private List<int> thoughts_ids = new List<int>();

	public List<QAData> AnswerDataList {
		get { return answer_data_list; }
		set { answer_data_list = value; }
	}

	void Awake () {
		Singleton.Instance.QAManager = this;
	}

	void Start () {
		text_manager = Singleton.Instance.TextManager;
	}

	/// <summary>
	/// Refills the thoughts pool with ids 1 to the THOUGHT count. It is only called when the pool
	/// is empty, so ids are not duplicated.
	/// </summary>
	void SetThoughtsIDs () {
		int n_thoughts = text_manager.GetQACount(QATYPE.THOUGHT);

		for ( int i = 1; i <= n_thoughts; i++ ) {
			thoughts_ids.Add(i);
		}
	}

	/// <summary>
	/// Fills an empty inside or outside pool with ids 1 to that type's question count, as the
	/// thoughts pool is filled.
	/// </summary>
	void SetQAIDs ( List<int> _ids, QATYPE _qatype ) {
		int n_questions = text_manager.GetQACount(_qatype);

		// Ids start at 1 so that id n maps to the text key Qn; a count of 3 yields [1, 2, 3].
		for ( int i = 1; i <= n_questions; i++ ) {
			_ids.Add(i);
		}
	}

	/// <summary>
	/// Gets a random question and answers of the specified type of qa.
	/// </summary>
	/// <returns>The question and answers.</returns>
	/// <param name="_qatype">Qatype.</param>
	public QAStruct GetRandomQAStruct ( QATYPE _qatype ) {

		string question = string.Empty;
		string answer1 = string.Empty;
		string answer2 = string.Empty;
		string answer3 = string.Empty;
		int r;

		// Only INSIDE and OUTSIDE are drawn here; any other type falls through and returns a
		// struct of empty strings.
		switch (_qatype) {
			case QATYPE.INSIDE:
				if ( inside_ids.Count <= 0 ) {
					SetQAIDs(inside_ids, QATYPE.INSIDE);
				}
				// Integer Random.Range excludes the upper bound, so r is an index from 0 to
				// Count-1. The id at r builds keys such as Q7 and Q7_answer1 to Q7_answer3, then
				// is removed so it won't return until the pool empties.
				r = Random.Range(0,inside_ids.Count);
				question = text_manager.GetText("qa_inside","Q"+inside_ids[r]);
				answer1 = text_manager.GetText("qa_inside","Q"+inside_ids[r]+"_answer1");
				answer2 = text_manager.GetText("qa_inside","Q"+inside_ids[r]+"_answer2");
				answer3 = text_manager.GetText("qa_inside","Q"+inside_ids[r]+"_answer3");
				inside_ids.RemoveAt(r);
				break;
			case QATYPE.OUTSIDE:
				if ( outside_ids.Count <= 0 ) {
					SetQAIDs(outside_ids, QATYPE.OUTSIDE);
				}
				r = Random.Range(0,outside_ids.Count);
				question = text_manager.GetText("qa_outside","Q"+outside_ids[r]);
				answer1 = text_manager.GetText("qa_outside","Q"+outside_ids[r]+"_answer1");
				answer2 = text_manager.GetText("qa_outside","Q"+outside_ids[r]+"_answer2");
				answer3 = text_manager.GetText("qa_outside","Q"+outside_ids[r]+"_answer3");
				outside_ids.RemoveAt(r);
				break;
		}

		return new QAStruct(question, answer1, answer2, answer3);
	}

	public QAStruct GetSpecificQAStruct ( QATYPE _qatype, int _id ) {

		string question = string.Empty;
		string answer1 = string.Empty;
		string answer2 = string.Empty;
		string answer3 = string.Empty;

		SQABranchManager.BRANCHTYPE branch_;

		// Texts are read by key from a dictionary named after the type. BRANCH ignores _id and
		// always reads the fixed Q1BRANCH_QUESTION entry through the three-argument GetText.
		switch (_qatype) {
		case QATYPE.INSIDE:
			question = text_manager.GetText("qa_inside","Q"+_id);
			answer1 = text_manager.GetText("qa_inside","Q"+_id+"_answer1");
			answer2 = text_manager.GetText("qa_inside","Q"+_id+"_answer2");
			answer3 = text_manager.GetText("qa_inside","Q"+_id+"_answer3");
			break;
		case QATYPE.OUTSIDE:
			question = text_manager.GetText("qa_outside","Q"+_id);
			answer1 = text_manager.GetText("qa_outside","Q"+_id+"_answer1");
			answer2 = text_manager.GetText("qa_outside","Q"+_id+"_answer2");
			answer3 = text_manager.GetText("qa_outside","Q"+_id+"_answer3");
			break;
		case QATYPE.BRANCH:
			question = text_manager.GetText("qa_branch","Q1BRANCH_QUESTION","sentence_1");
			answer1 = text_manager.GetText("qa_branch","Q1BRANCH_QUESTION","sentence_2");
			answer2 = text_manager.GetText("qa_branch","Q1BRANCH_QUESTION","sentence_3");
			answer3 = text_manager.GetText("qa_branch","Q1BRANCH_QUESTION","sentence_4");
			break;
		case QATYPE.SOLO:
			question = text_manager.GetText("qa_solo","Q" + _id);
			answer1 = text_manager.GetText("qa_solo","Q"+_id+"_answer1");
			answer2 = text_manager.GetText("qa_solo","Q"+_id+"_answer2");
			answer3 = text_manager.GetText("qa_solo","Q"+_id+"_answer3");
			break;
		case QATYPE.COUPLE:
			question = text_manager.GetText("qa_couple", "Q" + _id);
			answer1 = text_manager.GetText("qa_couple","Q"+_id+"_answer1");
			answer2 = text_manager.GetText("qa_couple","Q"+_id+"_answer2");
			answer3 = text_manager.GetText("qa_couple","Q"+_id+"_answer3");
			break;
		case QATYPE.HEARTBROKEN:
			question = text_manager.GetText("qa_heartbroken", "Q" + _id);
			answer1 = text_manager.GetText("qa_heartbroken","Q"+_id+"_answer1");
			answer2 = text_manager.GetText("qa_heartbroken","Q"+_id+"_answer2");
			answer3 = text_manager.GetText("qa_heartbroken","Q"+_id+"_answer3");
			break;
		case QATYPE.INQUISITION:
			// The dictionary depends on the branch chosen earlier in the branch manager. Entries
			// use keys like Q3_question with the fields question, answer1 and answer2; answer3
			// stays empty.
			branch_ = Singleton.Instance.QABranchManager.branch_selected;
			string dictionary_ = string.Empty;
			switch ( branch_ ) {
				case SQABranchManager.BRANCHTYPE.SOLO:
					dictionary_ = "inquisition_tale_solo";
					break;
				case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
					dictionary_ = "inquisition_tale_heartbroken";
					break;
				case SQABranchManager.BRANCHTYPE.COUPLE:
					dictionary_ = "inquisition_tale_couple";
					break;
				// This case should never be used, just to avoid errors.
				case SQABranchManager.BRANCHTYPE.NONE:
					dictionary_ = "inquisition_tale_heartbroken";
					break;
			}
			question = text_manager.GetText(dictionary_,"Q" + _id + "_question","question");
			answer1 = text_manager.GetText(dictionary_,"Q" + _id + "_question","answer1");
			answer2 = text_manager.GetText(dictionary_,"Q" + _id + "_question","answer2");
			break;
		}

		// Each of the four texts is written to the console before returning.
		QAStruct returns = new QAStruct(question, answer1, answer2, answer3);
		Debug.Log(returns.question);
		Debug.Log(returns.answer1);
		Debug.Log(returns.answer2);
		Debug.Log(returns.answer3);
		return returns;
	}

	/// <summary>
	/// Works like GetRandomQAStruct on the thoughts pool, reading the key T plus id, such as T4,
	/// from qa_thoughts.
	/// </summary>
	public string GetRandomThought() {
		if ( thoughts_ids.Count <= 0 ) {
			SetThoughtsIDs();
		}

		string returns = string.Empty;
		int r = Random.Range(0,thoughts_ids.Count);

		returns = text_manager.GetText("qa_thoughts", "T"+thoughts_ids[r]);
		thoughts_ids.RemoveAt(r);

		return returns;
	}

	/// <summary>
	/// Stores the answer without checking for an earlier record of the same question. It then posts
	/// a QuestionsAnswered analytics event with the question, the answer, the archipelago as enum
	/// and as number, and the selected branch as text.
	/// </summary>
	public void ReceiveAnswer ( int _question_id, int _answer_id, int _letter_id, TYPE_ARCHIPELAGO _archipelago ) {
		QAData newLetter = new QAData();
		newLetter.question = _question_id;
		newLetter.answer = _answer_id;
		newLetter.letter_id = _letter_id;
		newLetter.archipelago_type = _archipelago;
		answer_data_list.Add(newLetter);

		SAnalyticsManager anaManager = Singleton.Instance.AnalyticsManager;
		string CustomEvent = "QuestionsAnswered";
		Dictionary<string, object> analytics_data = new Dictionary<string, object>();
		analytics_data.Add ("Question", newLetter.question);
		analytics_data.Add ("Answer", newLetter.answer);
		analytics_data.Add ("Archipelago", newLetter.archipelago_type);
		analytics_data.Add ("ArchipelagoNum", Singleton.Instance.AnalyticsManager.ConvertArchToInt(newLetter.archipelago_type));
		analytics_data.Add ("Branch", Singleton.Instance.QABranchManager.branch_selected.ToString ());
		anaManager.SendCustomEvent (CustomEvent, analytics_data);
	}

	/// <summary>
	/// Inspector context-menu helper that replaces all recorded answers with 17 random ones:
	/// questions 1 to 6 on WIND, 7 to 10 on BRIDGE and 11 to 17 on STICKY. Each gets answer 1 to 3
	/// (Range(1,4) excludes 4) and letter id 0, and each also sends an analytics event.
	/// </summary>
	[ContextMenu("Generate Random Totem Answers")]
	public void GenerateRandomAnswers () {
		answer_data_list.Clear();
		for ( int i = 0; i < 6; i++ ) {
			ReceiveAnswer(i+1,Random.Range(1,4),0,TYPE_ARCHIPELAGO.WIND);
		}

		for ( int i = 6; i < 10; i++ ) {
			ReceiveAnswer(i+1,Random.Range(1,4),0,TYPE_ARCHIPELAGO.BRIDGE);
		}

		for ( int i = 10; i < 17; i++ ) {
			ReceiveAnswer(i+1,Random.Range(1,4),0,TYPE_ARCHIPELAGO.STICKY);
		}
	}

	/// <summary>
	/// Gets the answer with the q_id.
	/// </summary>
	/// <returns>The answer with ID.</returns>
	/// <param name="_q">The question ID.</param>
	public QAData GetQADataWithQuestion( int _q ) {

		// Linear scan returning the first record whose question matches, or null when none does.
		QAData returns = null;
		for ( int i = 0; i < answer_data_list.Count; i++ ) {
			if ( answer_data_list[i].question == _q ) {
				return answer_data_list[i];
			}
		}

		return returns;
	}

	/// <summary>
	/// Gets the answer with the a_id.
	/// </summary>
	/// <returns>The answer with ID.</returns>
	/// <param name="_a">A.</param>
	public QAData GetQADataWithAnswer ( int _a ) {
		QAData returns = null;
		for ( int i = 0; i < answer_data_list.Count; i++ ) {
			if ( answer_data_list[i].question == _a ) {
				return answer_data_list[i];
			}
		}

		return returns;
	}

	/// <summary>
	/// Gets the QAD ata with letter.
	/// </summary>
	/// <returns>The QAD ata with letter.</returns>
	/// <param name="_l">The letter ID</param>
	public QAData GetQADataWithLetter ( int _l ) {
		// Skips null entries and returns the first record with this letter id, or null. Records
		// made by GenerateRandomAnswers all share letter id 0.
		QAData returns = null;
		for ( int i = 0; i < answer_data_list.Count; i++ ) {
			if ( answer_data_list[i] != null) {
				if ( answer_data_list[i].letter_id == _l) {
					returns = answer_data_list[i];
					break;
				}
			}
		}
		return returns;
	}

	/// <summary>
	/// Gets a list of QA data by archipelago type.
	/// </summary>
	/// <returns>The QA data by archipelago type.</returns>
	/// <param name="_arch_type">The Archipelago Type</param>
	public List<QAData> GetQADataByArchipelagoType ( TYPE_ARCHIPELAGO _arch_type ) {
		List<QAData> answers = Singleton.Instance.QAManager.AnswerDataList;
		// Builds a new list of the records on the given archipelago in recording order; it is
		// empty if none match.
		List<QAData> returns = new List<QAData>();
		for ( int i = 0; i < answers.Count; i++ ) {
			if ( answers[i].archipelago_type == _arch_type ) {
				returns.Add(answers[i]);
			}
		}
		return returns;
	}

	/// <summary>
	/// Value holder for one question and up to three answer texts; unused answers are empty
	/// strings.
	/// </summary>
	public struct QAStruct {
		public string question;
		public string answer1;
		public string answer2;
		public string answer3;

		public QAStruct ( string _q, string _a1, string _a2, string _a3 ) {
			question = _q;
			answer1 = _a1;
			answer2 = _a2;
			answer3 = _a3;
		}
	}

	public enum ANSWERTYPE {
		OPTIMIST,
		INDIFERENT,
		PESIMIST
	}

	/// <summary>
	/// THOUGHT is only used to count thought ids; neither fetch method has a THOUGHT case.
	/// </summary>
	public enum QATYPE {
		INSIDE,
		OUTSIDE,
		THOUGHT,
		BRANCH,
		SOLO,
		COUPLE,
		HEARTBROKEN,
		INQUISITION
	}
}
