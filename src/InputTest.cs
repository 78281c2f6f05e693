/*
 * Turns a heading vector toward the left-stick direction each frame. Update reads both left axes
 * from the shared InputManager into desired, Steering clamps desired to length 1 and draws debug
 * lines, then RotatingSteering rotates current about world up toward desired. The object itself is
 * never rotated: current and steering only feed the log and the debug lines.
 */
using UnityEngine;

public class InputTest : MonoBehaviour {

    [SerializeField]
    private float rotation_speed;
    Vector3 horizontal = new Vector3();
    private float angle;
    Vector3 vertical = new Vector3();
    private InputManager input_manager;

    Vector3 desired = new Vector3();
    Vector3 current = new Vector3(0.0f, 0.0f, 1.0f);

    Vector3 steering = new Vector3();
    [SerializeField]
    private float turn_force = 300f;

    // Use this for initialization
    void Start () {
        input_manager = Singleton.Instance.InputManager;
    }
	
	// Update is called once per frame
	void Update () {

        horizontal = new Vector3(input_manager.GetAxisValue("HorizontalLeft"), 0, 0);
        vertical = new Vector3(0, 0, input_manager.GetAxisValue("VerticalLeft"));
        desired = horizontal + vertical;

        Steering();

        RotatingSteering();
	}

    void RotatingSteering()
    {
        // Vector3.Angle is unsigned, so the sign comes from the cross product. With current
        // (0,0,1) and desired (1,0,0), the cross y is -1, giving +90, and rotating +90 about up
        // turns current onto desired.
        int angle_result = (Vector3.Cross(desired, current).y < 0) ? 1 : -1;

        angle = Vector3.Angle(desired, current) * angle_result;
        Debug.Log(angle);
        if (Mathf.Abs(angle) > 1)
        {
            // Each step is proportional to the remaining angle, so the turn slows as current nears
            // desired.
            current = Quaternion.AngleAxis(angle * rotation_speed * Time.deltaTime, Vector3.up) * current;
        }
    }

    private void Steering()
    {
        Truncate(ref desired, 1.0f);

        steering = ((Vector3.Normalize( desired - current)) * turn_force) * Time.deltaTime;

        current = Vector3.Normalize(current);

        if (desired.magnitude > 0.15f)
        {
            Debug.DrawLine(transform.position, transform.position + desired, Color.red);
            Debug.DrawLine(transform.position, transform.position + current, Color.green);
            Debug.DrawLine(transform.position + current, (transform.position + current) + steering, Color.blue);
        }
    }

    /// <summary>
    /// Clamps only the length: (1,0,1), of length about 1.414, becomes about (0.707,0,0.707).
    /// </summary>
    private void Truncate(ref Vector3 _vector, float _value)
    {
        if (_vector.magnitude > _value)
        {
            _vector = (Vector3.Normalize(_vector)) * _value;
        }
    }

    Vector3 Truncate(Vector3 _vector, float _value)
    {
        if (_vector.magnitude > _value)
        {
            _vector = (Vector3.Normalize(_vector)) * _value;
        }
        return _vector;
    }
}
