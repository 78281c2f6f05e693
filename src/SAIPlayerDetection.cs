/*
 * Watches the player's distance and bearing every frame and raises events. RangeDetection measures
 * from CustomPosition once that is set, else from this transform: OnPlayerEntersRange fires on
 * every frame the player is within range_player, while OnPlayerExitsRange fires once on leaving.
 * AngleDetection compares the flattened direction to the player with forward and fires the front
 * events only when crossing range_angle.
 */
using UnityEngine;
using UnityEngine.Events;

public class SAIPlayerDetection : MonoBehaviour
{
    [SerializeField]
    private float range_player = 2f;
    [SerializeField]
    private float range_angle = 60f;

    /// <summary>
    /// Raised every frame while in range, not only on entry; OnPlayerExitsRange below fires once
    /// per exit.
    /// </summary>
    public UnityEvent OnPlayerEntersRange = new UnityEvent();
    public UnityEvent OnPlayerExitsRange = new UnityEvent();
    public UnityEvent OnPlayerInFrontDetected = new UnityEvent();
    public UnityEvent OnPlayerInFrontLost = new UnityEvent();

    public float RangePlayer { get { return range_player; } set { range_player = value; } }
    [SerializeField]
    private bool show_gizmos = true;
    private float angle_to_player;
    public float AngleToPlayer { get { return angle_to_player; } }
    private float distance_to_player;
    public float DistanceToPlayer { get { return distance_to_player; } }
    private Transform player_transform;
    private bool player_in_range;
    private bool player_in_front;
    private Vector3 pos_player_y_0;
    private Vector3 my_pos_y_0;
    private bool has_custom_position;

    private Vector3 custom_position = Vector3.zero;

    /// <summary>
    /// Setting it switches the measuring origin for good, since nothing here sets
    /// has_custom_position back to false.
    /// </summary>
    public Vector3 CustomPosition { set { has_custom_position = true; custom_position = value; } }
    // Use this for initialization
    void Start()
    {
        // Cached once, so the singleton's CharacterController must exist before this Start runs.
        player_transform = Singleton.Instance.CharacterController.transform;
    }

    // Update is called once per frame
    void Update()
    {
        RangeDetection();
        AngleDetection();
    }

    private void RangeDetection()
    {
        if(!has_custom_position)
        {
            custom_position = transform.position;
        }

        distance_to_player = Vector3.Distance(custom_position, player_transform.position);
        if (distance_to_player < range_player)
        {
            if (OnPlayerEntersRange != null)
            {
                OnPlayerEntersRange.Invoke();
            }

            player_in_range = true;
        }
        else
        {
            if(player_in_range)
            {
                player_in_range = false;
                if (OnPlayerExitsRange != null)
                {
                    OnPlayerExitsRange.Invoke();
                }
            }
        }
    }

    private void AngleDetection()
    {
        my_pos_y_0 = transform.forward;
        my_pos_y_0.y = transform.position.y;

        pos_player_y_0 = player_transform.position;
        // The player is moved to this object's height so that height differences do not change the
        // angle; Vector3.Angle is unsigned, so range_angle 60 makes a 120 degree cone in front.
        pos_player_y_0.y = transform.position.y;

        angle_to_player = Vector3.Angle(transform.forward, (pos_player_y_0 - transform.position).normalized);

        if (angle_to_player < range_angle)
        {
            if (!player_in_front)
            {
                player_in_front = true;

                if (OnPlayerInFrontDetected != null)
                {
                    OnPlayerInFrontDetected.Invoke();
                }
            }
        }
        else
        {
            if (player_in_front)
            {
                player_in_front = false;
                if (OnPlayerInFrontLost != null)
                {
                    OnPlayerInFrontLost.Invoke();
                }
            }
        }
    }

    public void OnDrawGizmos()
    {
        if (!show_gizmos)
            return;

        Color col = Color.yellow;
        col.a = .2f;
        Gizmos.color = col;
        // Drawn around transform.position even when a custom position is set.
        Gizmos.DrawWireSphere(transform.position, range_player);
    }
}
