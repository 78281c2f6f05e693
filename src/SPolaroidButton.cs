/*
 * Links a polaroid thumbnail to its Button and, on Click, hands itself to the polaroid screen so
 * that screen can read the sprite and list index stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SPolaroidButton : MonoBehaviour{

    Button button_linked;

    public Button ButtonLinked
    {
        get { return button_linked; }
    }

    int index_in_list;
    public int IndexInList
    {
        get { return index_in_list; }
        set { index_in_list = value; }
    }

    public Sprite SpritePolaroid
    {
        get;
        set;
    }

    [SerializeField]
    SPolaroidScreen screen_polaroid;
    [SerializeField]
    Image img_polaroid;
    [SerializeField]
    Image img_icon_mission;

    void Awake()
    {
        button_linked = GetComponent<Button>();
    }

    public void SetPolaroidImage( Sprite _sprite_polaroid )
    {
        // SpritePolaroid is updated only when the Image is assigned, so the stored sprite and the
        // shown one stay in step.
        if(img_polaroid != null)
        {
            img_polaroid.sprite = _sprite_polaroid;
            SpritePolaroid = _sprite_polaroid;
        }
    }

    public void SetIconMission(bool _value)
    {
        img_icon_mission.enabled = _value;
    }

    public void Click()
    {
        screen_polaroid.ShowPolaroidScreen(this);
    }
}
