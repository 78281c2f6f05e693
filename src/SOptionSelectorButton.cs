/*
 * Menu item that meets SIMenuItem with empty input handlers; only SetColors acts, applying the
 * block to the first child Selectable. Awake caches the Button on this object for ButtonLinked,
 * which is null before Awake or when there is no Button.
 */
using UnityEngine;
using UnityEngine.UI;


public class SOptionSelectorButton : MonoBehaviour, SIMenuItem
{
    Button button_linked;

    public Button ButtonLinked
    {
        get { return button_linked; }
    }

    public void Cancel()
    {
       
    }

    public void Click()
    {
        
    }

    public void MoveInput(DIRECTIONS _direction)
    {
        
    }

    public void Over()
    {
       
    }

    public void OverOff()
    {
        
    }

    public void ReceiveHorizontalLeft(float _value_axis)
    {
       
    }

    public void ReceiveVerticalLeft(float _value_axis)
    {
        
    }

    public void SetColors(ColorBlock _colorblock)
    {
        Selectable selectable_linked = GetComponentInChildren<Selectable>();

        if (selectable_linked != null)
        {
            selectable_linked.colors = _colorblock;
        }
    }

    // Use this for initialization
    void Awake () 
    {
        button_linked = GetComponent<Button>();
    }

	
	void Start () 
    {
        
	}

    void Update()
    {
        
    }

}
