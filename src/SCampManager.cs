/*
 * Registers itself as the singleton camp manager, keeps a list of camp objects, and writes a
 * letter into a camp document's description, choosing the letter's text by the selected story
 * branch.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCampManager : MonoBehaviour {

	STextManager text_manager;
	SQABranchManager branch_manager;

	public List<GameObject> camps_list = new List<GameObject>();
	
	void Awake () {
		// Awake runs before any Start in the scene, so lookups made in Start find this instance.
		Singleton.Instance.CampManager = this;
	}

	void Start () {
		text_manager = Singleton.Instance.TextManager;
		branch_manager = Singleton.Instance.QABranchManager;
	}

	public void GetLetterText(SIOCampObject _doc, int _letter_id, int _answer_id){

		SIOCampObject doc = _doc;

		string title;
		string body;
		string body_end;

		string letter = string.Empty;
		switch(branch_manager.branch_selected){
		case SQABranchManager.BRANCHTYPE.SOLO: 		letter = "letter_solo"; 		break;
		case SQABranchManager.BRANCHTYPE.HEARTBROKEN:  	letter = "letter_heartbroken"; 	break;
		case SQABranchManager.BRANCHTYPE.COUPLE: 		letter = "letter_couple"; 		break;
		}

		// Text keys come from the ids: letter 2 with answer 1 reads "L2", "L2_body1" and "L2_end".
		title = text_manager.GetText(letter, "L" + _letter_id);
		body = text_manager.GetText(letter, "L" + _letter_id + "_body" + _answer_id);
		body_end = text_manager.GetText(letter, "L" + _letter_id + "_end");

		// A line holding a single space separates the title, the body and the ending.
		string new_body = title + "\n" + " " + "\n" + body + "\n" + " " + "\n" + body_end;

		doc.document_object.obj.description = string.Empty;
		doc.document_object.obj.description = new_body;

	}

	public void AddCampToList(GameObject _camp_go){
		camps_list.Add(_camp_go);
	}

}
