/*
 * Places this UI element each frame above the player's camera follow target or above the boat,
 * whichever the player state selects when StartFollowing runs. Start caches the RectTransform and
 * calls StartFollowing. LateUpdate projects the target position plus an offset to screen space and
 * writes the result as the anchored position.
 */
using UnityEngine;
using UnityEngine.UI;

public class SPlayerFollowUI : MonoBehaviour {

    private GameObject follow_object;
    private Transform follow_transform;
    private Vector2 follow_pos;
    private bool has_to_follow;

    [SerializeField]
    private Vector3 height_offset_player = new Vector3(0, 2, 0);
    [SerializeField]
    private Vector3 height_offset_boat = new Vector3(0, 1, 0);
    /// <summary>
    /// Active offset. StartFollowing overwrites it with the player or boat offset.
    /// </summary>
    private Vector3 height_offset = new Vector3(0, 1f, 0f);

    private RectTransform rect_transform;

    void Start()
    {
        rect_transform = GetComponent<RectTransform>();
        StartFollowing();
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// LateUpdate runs after every Update, so the target has already moved this frame when it is
    /// projected.
    /// </summary>
    void LateUpdate()
    {
        if (rect_transform == null)
            return;

        if (follow_object != null && has_to_follow)
        {
            follow_pos = RectTransformUtility.WorldToScreenPoint(Singleton.Instance.CameraManager.GetCurrentCamera(), follow_transform.position+height_offset);
            // The offset's y is added a second time, now in anchored-position units. With the
            // player offset of 2, the element sits 2 world units up and then 2 more units higher
            // on screen.
            follow_pos.y += height_offset.y;
            rect_transform.anchoredPosition = follow_pos;

        }
    }

    public void StartFollowing()
    {
        if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL)
        {
            follow_object = Singleton.Instance.CameraController.ActualTarget.TargetFollow.gameObject;
            follow_transform = Singleton.Instance.CameraController.ActualTarget.TargetFollow;
            height_offset = height_offset_player;
        }
        else if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT)
        {
            follow_object = Singleton.Instance.BoatManager.gameObject;
            follow_transform = Singleton.Instance.BoatManager.transform;
            height_offset = height_offset_boat;
        }
        // The flag is set even when neither state matches. In that case follow_object keeps its
        // previous value, which is null on the first call, and LateUpdate does nothing.
        has_to_follow = true;
    }
}
