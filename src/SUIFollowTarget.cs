using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI to help showing an object on screen, adapting its position to the edges of the screen.
/// </summary>
public class SUIFollowTarget : MonoBehaviour
{

    GameObject follow_object;
    Transform follow_transform;
    Vector2 follow_pos;
    [SerializeField]
    Vector2 screen_offset; //in case we want to move the target pos
    bool has_to_follow;
    [SerializeField]
    Vector3 height_offset = new Vector3(0, 1, 0);
    RectTransform rect_transform;
    [SerializeField]
    Canvas canvas;
    public UnityEvent EnterTheScreen = new UnityEvent();
    public UnityEvent ExitTheScreen = new UnityEvent();

    [SerializeField]
    bool force_follow; //force to follow this object
    [SerializeField]
    GameObject obj_follow; //if we have to follow always
    public bool InsideScreen;
    [SerializeField]
    bool clamp_inside_screen; //if we want to clamp inside the screen
    [SerializeField]
    bool is_mirrored;
    [SerializeField]
    bool is_test_cursor;

    bool is_back_camera;

    [SerializeField]
    float margin_offset = 50; //we set a margin where we want the UI to be always inside the screen 

    Vector2 viewport_position_2D = Vector2.zero;
    Vector2 intersection = Vector2.zero;

    public Vector3 HeightOffset
    {
        get { return height_offset; }
        set { height_offset = value; }
    }

    void Start()
    {
        // Without an assigned canvas the nearest Canvas up the hierarchy is used, including this
        // object's own.
        if (canvas == null)
            canvas = GetParentCanvas(transform);
        rect_transform = GetComponent<RectTransform>();

        // SetObjFollow only stores the object; it is picked up here at Start and later through
        // StartFollowing.
        if (force_follow && obj_follow != null)
        {
            follow_object = obj_follow;
            follow_transform = obj_follow.transform;
            has_to_follow = true;
        }
    }

    public void SetObjFollow(GameObject _go)
    {
        obj_follow = _go;
    }

    //go trough the parents to find the nearest canvas parent
    Canvas GetParentCanvas(Transform _trans)
    {
        if (_trans.GetComponent<Canvas>())
        {
            return _trans.GetComponent<Canvas>();
        }
        if (_trans.parent != null)
        {
            return GetParentCanvas(_trans.parent);
        }
        return null;
    }

    void LateUpdate()
    {
        if (rect_transform == null)
            return; //empty component, prevent errors of missing component

        if (follow_object != null && has_to_follow)
        {

            // Positions are computed from the full canvas size, which assumes the marker's anchor
            // sits at the canvas centre.
            Vector3 _viewport_pos = Singleton.Instance.CameraManager.GetCurrentCamera().WorldToViewportPoint(follow_transform.transform.position + height_offset);
            Vector2 _recta_transform_final_pos;

            //Main Camera screen vieport goes from 0 to 1
            //UI canvas screen viewport goes from -width/2 to width, is middle focused -> convert it to 0,1 and multiply it for width.
            _recta_transform_final_pos = new Vector2(_viewport_pos.x * canvas.GetComponent<RectTransform>().sizeDelta.x - canvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f,
                                             _viewport_pos.y * canvas.GetComponent<RectTransform>().sizeDelta.y - canvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f);

            _recta_transform_final_pos = _recta_transform_final_pos + screen_offset;

            // The position is written before the behind-camera check, so HideBackCamera can then
            // override it.
            rect_transform.anchoredPosition = _recta_transform_final_pos;

            //special case with objects in the back of the camera
            if (_viewport_pos.z < 0)
            {
                HideBackCamera();
                return;
            }
            else
            {
                ShowInFrontCamera();
            }

            // The bounds are strict, so a target exactly on an edge counts as outside.
            if (_viewport_pos.x > 0 && _viewport_pos.x < 1 && _viewport_pos.y > 0 && _viewport_pos.y < 1
                && _viewport_pos.z > 0) //inside the screen in front of the camera
            {
                // Events fire only on a change between inside and outside, not every frame.
                if (!InsideScreen)
                {
                    if (EnterTheScreen != null)
                    {
                        EnterTheScreen.Invoke(); //throw the event when we enter the screen
                    }
                    InsideScreen = true;
                }
            }
            else
            {
                if (InsideScreen) //outside the screen, but when before was inside
                {
                    if (ExitTheScreen != null)
                    {
                        ExitTheScreen.Invoke(); //throw the event when we exit the screen
                    }
                    InsideScreen = false;
                }
            }

            // In test mode the mouse position replaces the target, using the same mapping from
            // zero to size around the centre.
            if (is_test_cursor)
            {
                _recta_transform_final_pos = Input.mousePosition;
                _recta_transform_final_pos.x = Input.mousePosition.x / Screen.width;
                _recta_transform_final_pos.x = _recta_transform_final_pos.x * canvas.GetComponent<RectTransform>().sizeDelta.x;
                _recta_transform_final_pos.x = _recta_transform_final_pos.x - canvas.GetComponent<RectTransform>().sizeDelta.x / 2;
                _recta_transform_final_pos.y = Input.mousePosition.y / Screen.height;
                _recta_transform_final_pos.y = _recta_transform_final_pos.y * canvas.GetComponent<RectTransform>().sizeDelta.y;
                _recta_transform_final_pos.y = _recta_transform_final_pos.y - canvas.GetComponent<RectTransform>().sizeDelta.y / 2;
                rect_transform.anchoredPosition = _recta_transform_final_pos;
            }
            // Clamping keeps the whole rect inside the canvas; the size is subtracted on the side
            // the rect extends toward.
            if (clamp_inside_screen)
            {

                float _min_x, _max_x;
                float _min_y, _max_y;

                Vector2 _canvas_size = canvas.GetComponent<RectTransform>().sizeDelta;
                // In mirrored mode the rect is assumed to extend leftward, so its width is taken
                // from the left limit instead of the right.
                if (is_mirrored)
                {
                    _min_x = rect_transform.sizeDelta.x - _canvas_size.x / 2;
                    _max_x = _canvas_size.x - _canvas_size.x / 2;
                    _min_y = -_canvas_size.y / 2;
                    _max_y = _canvas_size.y - rect_transform.sizeDelta.y - _canvas_size.y / 2;
                }
                else
                {
                    _min_x = -_canvas_size.x / 2;
                    _max_x = _canvas_size.x - rect_transform.sizeDelta.x - _canvas_size.x / 2;
                    _min_y = -_canvas_size.y / 2;
                    _max_y = _canvas_size.y - rect_transform.sizeDelta.y - _canvas_size.y / 2;
                }
                _recta_transform_final_pos.x = Mathf.Clamp(_recta_transform_final_pos.x, _min_x, _max_x);
                _recta_transform_final_pos.y = Mathf.Clamp(_recta_transform_final_pos.y, _min_y, _max_y);
                rect_transform.anchoredPosition = _recta_transform_final_pos;
            }
        }
    }

    void HideBackCamera()
    {
        is_back_camera = true;
        // The marker is parked far outside any canvas instead of being deactivated, so LateUpdate
        // keeps running.
        rect_transform.anchoredPosition = new Vector2(-50000, -50000);
    }

    void ShowInFrontCamera()
    {
        is_back_camera = false;
    }

    //get the clamped position if the target is out of the screen
    public Vector2 GetClampedPos()
    {
        // Zero is returned with no target, and intersection keeps its previous value.
        if (follow_transform == null)
        {
            return Vector2.zero;
        }

        Vector2 _ui_pos = new Vector2(0, 0);
        float _width = canvas.GetComponent<RectTransform>().sizeDelta.x;
        float _height = canvas.GetComponent<RectTransform>().sizeDelta.y;


        Vector3 _viewport_pos = Singleton.Instance.CameraManager.GetCurrentCamera().WorldToViewportPoint(follow_transform.transform.position + height_offset);

        float _y = _viewport_pos.y;
        float _x = _viewport_pos.x;

        // Behind the camera the viewport coordinates are negated so the marker points toward the
        // side the target is actually on.
        if (_viewport_pos.z < 0) //turn around
        {
            _y *= -1f;
            _x *= -1f;
        }


        viewport_position_2D = new Vector2(_x * _width - _width * 0.5f, _y * _height - _height * 0.5f);

        float _aspect_ratio = _width / _height;

        Vector2 _draw_start = new Vector2(_width * 0.5f - margin_offset, _height * 0.5f - margin_offset);
        Vector2 _draw_end = new Vector2(_width * 0.5f - margin_offset, -_height * 0.5f + margin_offset);
        Vector2 _draw_start_2 = new Vector2(-_width * 0.5f + margin_offset, -_height * 0.5f + margin_offset);
        Vector2 _draw_end_2 = new Vector2(-_width * 0.5f + margin_offset, _height * 0.5f - margin_offset);

        // |x/y| is compared with width/height to pick which edge the ray hits. Example: 1920×1080
        // has aspect 1.78, so a point at (800, 300) gives 2.67 and lands on the right edge.
        float _x_projected = Mathf.Abs(viewport_position_2D.x / viewport_position_2D.y);

        if (_x_projected >= _aspect_ratio) //its on the left or right
        {
            // Each branch passes the two corners of the edge that the ray crosses.
            if (viewport_position_2D.x >= 0) //right side
            {
                intersection = TGScriptUtils.GetIntersectionBetweenLines(new Vector2(_ui_pos.x, _ui_pos.y), new Vector2(viewport_position_2D.x, viewport_position_2D.y), new Vector2(_draw_start.x, _draw_start.y), new Vector2(_draw_end.x, _draw_end.y));
            }
            else //left side
            {
                intersection = TGScriptUtils.GetIntersectionBetweenLines(new Vector2(_ui_pos.x, _ui_pos.y), new Vector2(viewport_position_2D.x, viewport_position_2D.y), new Vector2(_draw_end_2.x, _draw_end_2.y), new Vector2(_draw_start_2.x, _draw_start_2.y));
            }
        }
        else //its on the top or bottom
        {

            if (viewport_position_2D.y >= 0) //up side
            {
                intersection = TGScriptUtils.GetIntersectionBetweenLines(new Vector2(_ui_pos.x, _ui_pos.y), new Vector2(viewport_position_2D.x, viewport_position_2D.y), new Vector2(_draw_end_2.x, _draw_end_2.y), new Vector2(_draw_start.x, _draw_start.y));
            }
            else //down side
            {
                intersection = TGScriptUtils.GetIntersectionBetweenLines(new Vector2(_ui_pos.x, _ui_pos.y), new Vector2(viewport_position_2D.x, viewport_position_2D.y), new Vector2(_draw_start_2.x, _draw_start_2.y), new Vector2(_draw_end.x, _draw_end.y));
            }
        }
        return intersection;
    }

    //get the projection point angle
    public float GetProjectionPointAngle()
    {
        Vector2 _ui_pos = new Vector2(0, 0);
        Vector2 _relative_pos_from_center = new Vector2(0, canvas.GetComponent<RectTransform>().sizeDelta.y) - _ui_pos;
        Vector2 _relative_pos_intersection_from_center = intersection - _ui_pos;
        float _angle = TGScriptUtils.Get360Angle(_relative_pos_from_center, _relative_pos_intersection_from_center);

        return _angle;
    }

    //start to follow an object and can adapt its position adjusting it to the object mesh height
    public void StartFollowing(GameObject _object_to_follow, bool _adapt_to_height = false)
    {
        follow_object = _object_to_follow;
        follow_transform = _object_to_follow.transform;
        has_to_follow = true;
        if (_adapt_to_height)
        {
            // The height offset becomes the renderer's half height, taken first from the object
            // and otherwise from its parent's children.
            Renderer _renderer = _object_to_follow.GetComponentInChildren<Renderer>();
            if (_renderer != null)
            {
                height_offset.y = _renderer.bounds.extents.y;
            }
            else
            {
                // With no renderer on the object this reads transform.parent, which must exist.
                _renderer = _object_to_follow.transform.parent.GetComponentInChildren<Renderer>();
                if (_renderer != null)
                {
                    height_offset.y = _renderer.bounds.extents.y;
                }
            }
            // Whatever its source, the offset is kept between 0.5 and 10 world units.
            height_offset.y = Mathf.Clamp(height_offset.y, 0.5f, 10f);
        }
    }

    //start to follow an object with a fixed height offset position
    public void StartFollowing(GameObject _object_to_follow, float _fixed_height_offset)
    {
        follow_object = _object_to_follow;
        follow_transform = _object_to_follow.transform;
        has_to_follow = true;
        // Only y is replaced, so any x and z set in the inspector stay.
        height_offset.y = _fixed_height_offset;
    }
}
