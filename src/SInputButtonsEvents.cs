/*
 * Relays input callbacks to UnityEvents that can be wired in the inspector: each public
 * OnInput...Up method invokes its own event when some outside caller reports that input. Only the
 * A, B, X and Y handlers also fire OnAnyButtonPressed afterwards. Listeners on that shared event
 * therefore hear those four buttons, but not Select, Click, the number keys or Tweet.
 */
using UnityEngine;
using UnityEngine.Events;

public class SInputButtonsEvents : MonoBehaviour {

#region A a Y
	public UnityEvent OnButtonAUp = new UnityEvent();
	public void OnInputButtonAUp(){
		
		if (OnButtonAUp != null)
		{
			OnButtonAUp.Invoke();
		}

		AnyButtonPressed();
	}

	public UnityEvent OnButtonBUp = new UnityEvent();
	public void OnInputButtonBUp(){
		
		if (OnButtonBUp != null)
		{
			OnButtonBUp.Invoke();
		}

		AnyButtonPressed();
	}
	
	public UnityEvent OnButtonXUp = new UnityEvent();
	public void OnInputButtonXUp(){
		
		if (OnButtonXUp != null)
		{
			OnButtonXUp.Invoke();
		}

		AnyButtonPressed();
	}
	
	public UnityEvent OnButtonYUp = new UnityEvent();
	public void OnInputButtonYUp(){
		
		if (OnButtonYUp != null)
		{
			OnButtonYUp.Invoke();
		}
		AnyButtonPressed();
	}

	public UnityEvent OnButtonSelectUp = new UnityEvent();
	public void OnInputSelectUp(){
		
		if (OnButtonSelectUp != null)
		{
			OnButtonSelectUp.Invoke();
		}
		
	}

	public UnityEvent OnButtonClick = new UnityEvent();
	public void OnInputClickUp(){
		
		if (OnButtonClick != null)
		{
			OnButtonClick.Invoke();
		}
		
	}

	public UnityEvent OnButtonNum1 = new UnityEvent();
	public void OnInputNum1Up()
	{
		if (OnButtonNum1 != null)
		{
			OnButtonNum1.Invoke();
		}
	}

	public UnityEvent OnButtonNum2 = new UnityEvent();
	public void OnInputNum2Up()
	{
		if (OnButtonNum2 != null)
		{
			OnButtonNum2.Invoke();
		}
	}

	public UnityEvent OnButtonNum3 = new UnityEvent();
	public void OnInputNum3Up()
	{
		if (OnButtonNum3 != null)
		{
			OnButtonNum3.Invoke();
		}
	}

	public UnityEvent OnButtonTweetUp = new UnityEvent();
	public void OnInputKeyboardTweetUp(){
		
		if (OnButtonTweetUp != null)
		{
			UnityEngine.Debug.Log("Button tweet up");
			OnButtonTweetUp.Invoke();
		}
		
	}
#endregion	

	public UnityEvent OnAnyButtonPressed = new UnityEvent();
	/// <summary>
	/// Private, so only the four face-button handlers reach it. Each calls it after invoking its
	/// own event, so button-specific listeners run before the shared ones.
	/// </summary>
	void AnyButtonPressed(){
		
		if (OnAnyButtonPressed != null)
		{
			OnAnyButtonPressed.Invoke();
		}
	}
	
}
