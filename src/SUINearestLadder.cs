/*
 * Shows a marker that follows the nearest ladder, and hands off to the direction arrow when the
 * marker leaves the screen. Start registers it with WaterLadderManager and hides it. While the
 * manager is checking, each frame shows the marker when it is on screen and the arrow otherwise.
 * When not checking, only the arrow is hidden.
 */
using UnityEngine;
using UnityEngine.Events;

public class SUINearestLadder : MonoBehaviour
{
    public SUIFollowTarget follow_target;
    CanvasGroup canvas;

    void Start()
    {
        follow_target = GetComponentInChildren<SUIFollowTarget>();
        canvas = GetComponentInChildren<CanvasGroup>();
        SetUI(false);

        Singleton.Instance.WaterLadderManager.nearest_UI = this;

    }
    void Update()
    {
        if (Singleton.Instance.WaterLadderManager.CheckingNearestLadder == true)
        {
            if (follow_target.InsideScreen == true)
            {
                Singleton.Instance.WaterLadderManager.direction_UI.SetUI(false);
                canvas.alpha = 1f;
            }
            else
            {
                Singleton.Instance.WaterLadderManager.direction_UI.SetUI(true);
                canvas.alpha = 0f;
            }
        }
        else
        {
            // The marker's alpha is not touched here, so it keeps the value it had when checking
            // stopped.
            Singleton.Instance.WaterLadderManager.direction_UI.SetUI(false);
        }
    }

    public void SetUIFollowTarget(GameObject _go)
    {
        follow_target.StartFollowing(_go, false);
    }

    public void SetUI(bool _value)
    {
        if(_value == true)
        {
            canvas.alpha = 1f;
        }
        else
        {
            canvas.alpha = 0f;
        }
    }
}
