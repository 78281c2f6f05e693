using UnityEngine;

/// <summary>
/// Moves a guide along a line to show progress.
/// </summary>
public class SGuitarUICompass : MonoBehaviour 
{
    [SerializeField]
    RectTransform line_compass;
    [SerializeField]
    RectTransform guide_compass;

	// Use this for initialization
	void Start () 
    {
	
	}

    /// <summary>
    /// 0 puts the guide at the line start, 1 at its full width; values outside 0..1 are clamped by
    /// Lerp.
    /// </summary>
    public void SetGuideAsCompass(float _percentage_completed)
    {
        float new_x_pos = Mathf.Lerp(0, line_compass.sizeDelta.x, _percentage_completed);
        guide_compass.anchoredPosition = new Vector2(new_x_pos, guide_compass.anchoredPosition.y);
    }

    public void ResetCompassGuide()
    {
        guide_compass.anchoredPosition = new Vector2(0, guide_compass.anchoredPosition.y);
    }
}
