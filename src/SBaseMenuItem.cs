/*
 * Base behaviour for a menu entry driven by its parent SUIScreen. Awake caches the child Button
 * and Selectable. Start wires the button's click to a sound, finds the owning screen and hides the
 * child Image tagged "Hull". Over selects the control and shows that hull as the highlight, and
 * OverOff hides it again. Up and down input are handed to the screen to move between items, and
 * Cancel asks the screen to close. Start must have run before MoveInput or Cancel, since both use
 * the screen it finds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class SBaseMenuItem : MonoBehaviour, SIMenuItem
{
    /// <summary>
    /// Over prefers this to selectable_linked; when the item has no Button it stays null and no
    /// click listener is added.
    /// </summary>
    Button button_selectable_linked;
    protected Selectable selectable_linked;

    protected SUIScreen linked_own_screen;

    protected ColorBlock color_block_linked;

    protected Image image_hull;

    protected bool is_initialized;


    /// <summary>
    /// Set from outside, for example by SBlockOptionInFinalIsland, to mark whether the entry can be
    /// used; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    public bool is_active = true;
	
	public virtual void OnEnable()
    {
        if (Application.isPlaying)
        {

        }
    }

    public virtual void Initialize()
    {
        is_initialized = true;
    }

    public virtual void Awake()
    {
        button_selectable_linked = GetComponentInChildren<Button>();
        selectable_linked = GetComponentInChildren<Selectable>();
    }
	// Use this for initialization
	public virtual void Start () 
    {
        if (button_selectable_linked != null)
        {
            button_selectable_linked.onClick.AddListener(Click);
        }

        linked_own_screen = GetComponentInParent<SUIScreen>();

	    FindHullImage();

	}

    public void SetScreenLinked()
    {
    }


    // Update is called once per frame
    void Update () 
    {
	}

    /// <summary>
    /// Keeps the first child Image tagged "Hull" and hides it so the highlight starts off; once a
    /// hull is found, later calls return at once.
    /// </summary>
    protected virtual void FindHullImage()
    {
        if( image_hull != null)
        {
            return;
        }

        Image[] _images = transform.GetComponentsInChildren<Image>();

        for( int i = 0; i < _images.Length; i++ )
        {
            if( _images[ i ].transform.CompareTag("Hull"))
            {
                image_hull = _images[ i ];
                break;
            }
        }
        if (image_hull != null)
        {
            image_hull.gameObject.SetActive(false);
        }

    }

    public virtual void Cancel()
    {
        linked_own_screen.CloseAndGoToPrevious();
    }

    public virtual void Click()
    {
        AkSoundEngine.PostEvent("EUIMenuClick", gameObject);
    }

    public virtual void MoveInput(DIRECTIONS _direction)
    {
        switch (_direction)
        {
            case DIRECTIONS.LEFT:                                
                break;

            case DIRECTIONS.RIGHT:
                break;

            case DIRECTIONS.UP:
                linked_own_screen.GoPrevItem();
                break;

            case DIRECTIONS.DOWN:
                linked_own_screen.GoNextItem();
                break;

            case DIRECTIONS.NONE:
                break;

        }
    }

    public virtual void Over()
    {
        // Clearing the selection first makes the following Select take effect even if this item
        // was already the selected object.
        EventSystem.current.SetSelectedGameObject(null);

        if (button_selectable_linked != null)
        {
            button_selectable_linked.Select();
        }
        else if (selectable_linked != null)
        {
            selectable_linked.Select();
        }

        if (image_hull != null)
        {
            image_hull.gameObject.SetActive(true);
        }
        else
        {
            // The search hides the hull it finds, so it is shown again straight after.
            FindHullImage();
            if (image_hull != null)
            {
                image_hull.gameObject.SetActive(true);
            }
        }
    }

    public virtual void OverOff()
    {
        if (image_hull != null)
        {
            image_hull.gameObject.SetActive(false);
        }
        else
        {
            // With no hull yet, this searches for one, and the search leaves it hidden.
            FindHullImage();
        }
    }

    public virtual void ReceiveHorizontalLeft(float _value_axis)
    {
    }

    public virtual void ReceiveVerticalLeft(float _value_axis)
    {
    }

    public virtual void SetUIAsOptions()
    {

    }

    /// <summary>
    /// Stores the block and applies it to the first child Selectable, refreshing the cached
    /// selectable_linked at the same time.
    /// </summary>
    public void SetColors(ColorBlock _colorblock)
    {
        color_block_linked = _colorblock;

        selectable_linked = GetComponentInChildren<Selectable>();

        if (selectable_linked != null)
        {
            selectable_linked.colors = _colorblock;
        }
    }
    


}
