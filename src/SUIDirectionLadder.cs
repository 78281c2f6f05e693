/*
 * Draws a direction arrow around the character on screen and registers itself as the water ladder
 * manager's direction UI. Callers set the angle with SetRotation. ChangePosition then puts the
 * arrow radious_offset canvas units away from the character's screen point, along the arrow's own
 * up direction. SetUI shows or hides the arrow through the canvas group alpha, and SetPosition
 * places it directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIDirectionLadder : MonoBehaviour
{
    Vector2 radious;
    float radious_offset = 150f;

    Image arrow;
    Canvas canvas;
    CanvasGroup canvas_group;

    SUINearestLadder nearest_ladder_ui;
	
    void Start()
    {
        Singleton.Instance.WaterLadderManager.direction_UI = this;

        arrow = GetComponentInChildren<Image>();
        canvas_group = GetComponentInChildren<CanvasGroup>();
        canvas = GetComponent<Canvas>();

        // Parks the arrow far from the centre until ChangePosition or SetPosition places it.
        arrow.rectTransform.anchoredPosition = new Vector2(1000f, 1000f);
    }

    public void SetUI(bool _value)
    {
        if(_value == true)
        {
            canvas_group.alpha = 1f;
        }
        else
        {
            canvas_group.alpha = 0f;
        }
    }

    public void SetRotation(float _angle)
    {
        arrow.rectTransform.rotation = Quaternion.Euler(0f, 0f, _angle);
    }

    public void ChangePosition()
    {
        // Uses the arrow's current up vector, so SetRotation has to come first for the offset to
        // point the right way. At angle 0 the offset is (0, 150).
        radious = arrow.rectTransform.up * radious_offset;


		//Normalized position on viewport (0,0 bottom left 1,1 top right) needed to target an UI position
		Vector2 pos_norm = Singleton.Instance.CameraController.GetComponent<Camera>().WorldToViewportPoint(Singleton.Instance.CharacterController.transform.position + Vector3.up * 0.5f);
		
        // Maps the 0..1 viewport point to canvas units measured from the canvas centre. On a
        // 1920x1080 canvas, viewport (0.5, 0.5) gives (0, 0) and (1, 1) gives (960, 540). The
        // point itself is taken half a unit above the character.
        Vector2 normalized_vector2 = new Vector2(pos_norm.x * canvas.GetComponent<RectTransform>().sizeDelta.x - canvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f,
                                    pos_norm.y * canvas.GetComponent<RectTransform>().sizeDelta.y - canvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f);
		
        arrow.rectTransform.anchoredPosition = normalized_vector2 + radious;
    }

    public void SetPosition(Vector2 _pos)
    {
        arrow.rectTransform.anchoredPosition = _pos;
    }


}
