/*
 * Starts the parent mirror puzzle whenever the sibling SBasicTrigger reports an enter.
 */
using UnityEngine;

public class SMirrorStartTrigger : MonoBehaviour
{	
	private void Start()
	{
		GetComponent<SBasicTrigger>().OnTriggerEnterEvent.AddListener(StartMirror);
	}

	private void StartMirror()
	{
		GetComponentInParent<SMirrorPuzzle>().StartLogicPuzzle();
	}
}
