/*
 * Serializable record of one answered question: ids and archipelago type.
 */
using UnityEngine;

[System.Serializable]
public class QAData {
	public int question;
	public int answer;
	public int letter_id;
	public TYPE_ARCHIPELAGO archipelago_type;
}
