/*
 * Holds the love meter, clamped to -100..100, and broadcasts it through OnLoveMeterChange. Awake
 * registers this instance in Singleton so other components can subscribe in their Start, and the
 * all-islands-loaded event sends the starting value of 50. ManageAnswer picks a delta from the
 * current state's table, ManageDecision adds and clamps it, and DoEvent updates current_love_state
 * before invoking listeners.
 */
using UnityEngine;

public class LoveMeterEvent : UnityEngine.Events.UnityEvent<float>
{
}

public class SDecisionManager : MonoBehaviour {

	public enum LOVESTATE
	{
		DECIDED, // 0
		GUILTY,  // 1
		CONFUSED, // 2
	};

	public LOVESTATE current_love_state;

	[SerializeField]
	private float love_meter = 50f;

	/// <summary>
	/// If an answer matches none of the three cases, the previous answer_value is applied again.
	/// </summary>
	private float answer_value = 50;

	/// <summary>
	/// Indexed 0 optimist, 1 indifferent, 2 pessimist; each table needs at least three entries.
	/// </summary>
	public float[] decided_answer_values = new float[]{1f, -1f, -2f};

	public float[] guilty_answer_values = new float[]{1f, 0f, -1f};

	public float[] confused_answer_values = new float[]{2f, 1f, -1f};

	private float timer_seconds = 60f;

	public LoveMeterEvent OnLoveMeterChange = new LoveMeterEvent();

	private void Awake ()
	{
		Singleton.Instance.DecisionManager = this;
	}

	void Start () {
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(DoEvent, 10);
	}
	
	void Update () {
	
	}

	public void ManageAnswer (SQAManager.ANSWERTYPE _ans)
	{
		switch(current_love_state)
		{
			case LOVESTATE.DECIDED  :
			{
				switch (_ans)
				{
					case SQAManager.ANSWERTYPE.OPTIMIST:
					{
						answer_value = decided_answer_values[0];
						break;
					}	
					case SQAManager.ANSWERTYPE.INDIFERENT:
					{
						answer_value = decided_answer_values[1];
						break;
					}
					case SQAManager.ANSWERTYPE.PESIMIST:
					{
						answer_value = decided_answer_values[2];
						break;
					}
				}
				break;
			}

			case LOVESTATE.GUILTY  :
			{
				switch (_ans)
				{
					case SQAManager.ANSWERTYPE.OPTIMIST:
					{
						answer_value = guilty_answer_values[0];
						break;
					}	
					case SQAManager.ANSWERTYPE.INDIFERENT:
					{
						answer_value = guilty_answer_values[1];
						break;
					}
					case SQAManager.ANSWERTYPE.PESIMIST:
					{
						answer_value = guilty_answer_values[2];
						break;
					}
				}
				break;
			}

			case LOVESTATE.CONFUSED  :
			{
				switch (_ans)
				{
					case SQAManager.ANSWERTYPE.OPTIMIST:
					{
						answer_value = confused_answer_values[0];
						break;
					}	
					case SQAManager.ANSWERTYPE.INDIFERENT:
					{
						answer_value = confused_answer_values[1];
						break;
					}
					case SQAManager.ANSWERTYPE.PESIMIST:
					{
						answer_value = confused_answer_values[2];
						break;
					}
				}
				break;
			}
		}

		ManageDecision(answer_value);
	}

	public void ManageDecision (float _value)
	{
		love_meter += _value;
		
		// For example, 99 plus 2 gives 101, which is clamped to 100.
		if (love_meter < -100)
		{
			love_meter = -100;
		}
		else if (love_meter > 100)
		{
			love_meter = 100;
		}

		DoEvent();
	}

	private void CheckLoveState()
	{
		
		// Above 40 is DECIDED, -40 up to below 40 is GUILTY, and -40 or below is CONFUSED; exactly
		// 40 matches none and keeps the previous state, while the start value of 50 gives DECIDED.
		if (love_meter > 40)
		{
			current_love_state = LOVESTATE.DECIDED ;
		}
		if (love_meter >= -40 && love_meter < 40)
		{
			current_love_state = LOVESTATE.GUILTY;
		}
		if (love_meter <= -40)
		{
			current_love_state = LOVESTATE.CONFUSED;
		}
	}

	
	private void DoEvent ()
	{
		CheckLoveState();
		if (OnLoveMeterChange != null)
		{
			OnLoveMeterChange.Invoke(love_meter);
		}
	}

}
