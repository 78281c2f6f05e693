/*
 * Speeds up the bridge's animator while the player is on it. Trigger enter and exit switch between
 * WALKEDON and NORMAL. While walked on, the target speed comes from TGScriptUtils.LinearFormula
 * applied to the magnitude of the camera-relative direction, and the speed eases toward it. In
 * NORMAL it eases back toward 1; then OPTIMIZEDNORMAL sets it to exactly 1 and Update does no more
 * work.
 */
using UnityEngine;

public class SWoodBridgeBehaviour : MonoBehaviour
{
    BRIDGESTATE current_bridge_state;
    Animator bridge_animator;
    /// <summary>
    /// Entries count only when not WALKEDON and exits only while WALKEDON, so a single player takes
    /// it to 1 and back to 0.
    /// </summary>
    int entities_on_counter = 0;

    float modifier;
    float modified_speed;

    [ SerializeField ]
    float anim_speed_when_walked_on = 1f;

    [ SerializeField ]
    float lerp_speed = 0.5f;

    void Awake()
    {
        bridge_animator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (current_bridge_state == BRIDGESTATE.WALKEDON)
        {
            modifier = TGScriptUtils.LinearFormula(0f, 1f, 1f, anim_speed_when_walked_on, Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager).magnitude);
            // Lerp with t = deltaTime / lerp_speed: at 60 fps and 0.5, each frame closes about 3%
            // of the gap.
            modified_speed = Mathf.Lerp(bridge_animator.speed, modifier, Time.deltaTime / lerp_speed);
            bridge_animator.speed = modified_speed;
        }
        else if (current_bridge_state == BRIDGESTATE.NORMAL)
        {
            modified_speed = Mathf.Lerp(bridge_animator.speed, 1f, Time.deltaTime / lerp_speed);
            bridge_animator.speed = modified_speed;

            // Below 1.1 with nobody on, ChangeState sets the speed to exactly 1 and stops further
            // easing.
            if (bridge_animator.speed < 1.1f && entities_on_counter == 0)
            {
                ChangeState(BRIDGESTATE.OPTIMIZEDNORMAL);
            }
        }
    }

    void OnTriggerEnter(Collider _other)
    {
        if (current_bridge_state != BRIDGESTATE.WALKEDON)
        {
            if (_other.CompareTag("Player"))
            {
                entities_on_counter++;
                ChangeState(BRIDGESTATE.WALKEDON);
            }
        }
    }

    void OnTriggerExit(Collider _other)
    {
        if (current_bridge_state == BRIDGESTATE.WALKEDON)
        {
            if (_other.CompareTag("Player"))
            {
                entities_on_counter--;
                if (entities_on_counter == 0)
                {
                    ChangeState(BRIDGESTATE.NORMAL);
                }
            }
        }
    }

    void ChangeState(BRIDGESTATE _s)
    {
        current_bridge_state = _s;
        switch (current_bridge_state)
        {
            case BRIDGESTATE.NORMAL:
                 break;
            case BRIDGESTATE.WALKEDON:
                 break;
            case BRIDGESTATE.OPTIMIZEDNORMAL:
                bridge_animator.speed = 1f;
                break;
        }
    }

    enum BRIDGESTATE
    {
        NORMAL,
        WALKEDON,
        OPTIMIZEDNORMAL
    }
}
