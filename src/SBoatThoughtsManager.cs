/*
 * Shows a random thought on the boat's UI once a trigger chosen by delay_type fires: either a
 * fixed delay_time wait, or the boat moving more than dist_limit from where it was when
 * ShowThought ran. The thought stays for time_thinking seconds, then the canvas is reset, and with
 * repeat on the cycle starts again. ResetBoatThoughtManager stops any running routines.
 */
using UnityEngine;
using System.Collections;

public class SBoatThoughtsManager : MonoBehaviour 
{
	IEnumerator current_routine;
	IEnumerator delay_routine;


	[SerializeField]
	private bool repeat;
	[SerializeField]
	private float time_thinking = 5.0f;
	[SerializeField]
	private float delay_time = 4.0f;
	[SerializeField]
	private float dist_limit = 20.0f;

	public DELAYTYPE delay_type;

	bool check_dist;
	float current_dist;
	GameObject boat;
	Vector3 initial_pos;
	string thought_text;

    public enum DELAYTYPE
    {
		TIME,
		DISTANCE
	}

	void Awake()
	{
		Singleton.Instance.BoatThoughtsManager = this;
	}
	void Start () 
	{
		// Read in Start, after SBoatManager's Awake has registered the boat.
		boat = Singleton.Instance.BoatManager.gameObject;
	}
	
	void Update()
	{
		if(check_dist)
		{
			CheckDistance();
		}
	}

	public void ShowThought()
	{
		switch(delay_type)
		{
			case DELAYTYPE.TIME:
				StartTimer();
				break;
			case DELAYTYPE.DISTANCE:
				check_dist = true;
				// Distance is measured from this snapshot: with dist_limit 20, the thought fires
				// once the boat is more than 20 units away in any direction.
				initial_pos = boat.transform.position;
				break;
		}
	}
	
	public void StartTimer()
	{
		delay_routine = null;
		delay_routine = DelayTimer();
		StartCoroutine(delay_routine);
		
	}

	public void CheckDistance()
	{
		current_dist = Vector3.Distance(initial_pos, boat.transform.position);

		if( current_dist > dist_limit)
		{
			if(Singleton.Instance.UIBoatThoughtsManager != null)
			{
				// TweetThought posts the thought last set here or in DelayTimer.
				thought_text = Singleton.Instance.QAManager.GetRandomThought();
				Singleton.Instance.UIBoatThoughtsManager.SetText(thought_text);
			}
			
			current_routine = null;
			current_routine = RoutineThought();
			StartCoroutine(current_routine);
			// Cleared so that each ShowThought fires only once.
			check_dist = false;
		}
	}

	IEnumerator RoutineThought()
	{
		Singleton.Instance.UIBoatThoughtsManager.ShowUIThought();
		yield return new WaitForSeconds(time_thinking);
		Singleton.Instance.UIBoatThoughtsManager.ResetCanvasAlphas();
		if(repeat) 
		{
			ShowThought();
		}
	}

	IEnumerator DelayTimer()
	{
		yield return new WaitForSeconds(delay_time);
		if(Singleton.Instance.UIBoatThoughtsManager != null)
		{
			thought_text = Singleton.Instance.QAManager.GetRandomThought();
			Singleton.Instance.UIBoatThoughtsManager.SetText(thought_text);
		}
		
		current_routine = null;
		current_routine = RoutineThought();
		StartCoroutine(current_routine);
		
	}

	public void ResetBoatThoughtManager()
	{
		check_dist = false;
		if(current_routine != null)
		{
			StopCoroutine(current_routine);
		}

		if(delay_routine != null)
		{
			StopCoroutine(delay_routine);
		}

		if(Singleton.Instance.UIBoatThoughtsManager != null)
		{
				Singleton.Instance.UIBoatThoughtsManager.ResetCanvasAlphas();
		}
	}

	public void TweetThought()
	{
		Singleton.Instance.SimpleTweetManager.Tweet(thought_text);
	}
}
