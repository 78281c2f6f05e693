/*
 * A single row in the documents list. It shows a number and a localized name, grows its height
 * when the name is long, and forwards selection to the DocumentsObjectsScreen it was given. Awake
 * caches the starting height and font size, and AdjustSizeByCharacters always resizes from those
 * values. SetScreen has to be called before Select, ShowFull, Unselect or OnClick, because each of
 * them uses screen.
 */
using UnityEngine;
using Inventory;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SDocumentsObjectButton : MonoBehaviour
{

    public Image arrow_image;
    public Text number_text;
    public Text name_text;
    [SerializeField]
    private int max_characters_by_line = 15;
    private DocumentsObjectsScreen screen;
    private InventorySlot obj_slot;
    public InventorySlot ObjSlot
    {
        get
        {
            return obj_slot;
        }
    }

    private float initial_height;
    private int initial_font_size;

    public bool IsActive { get; set; }
    public bool IsFirst { get; set; }
    public bool IsLast { get; set; }
    public int IndexInList { get; set; }


    // Use this for initialization
    void Awake()
    {
        // This is read once, so repeated SetAsObject calls resize from the original height instead
        // of compounding earlier growth.
        initial_height = GetComponent<RectTransform>().sizeDelta.y;
        initial_font_size = name_text.fontSize;
    }

    public void SetScreen(DocumentsObjectsScreen _screen)
    {
        screen = _screen;
    }

    public void SetAsObject(InventorySlot _obj, int _index)
    {
        obj_slot = _obj;
        // Names containing "SL" are looked up in the "songs_letters" table and all others in
        // "letters_name". Both lookups read the "name" field.
        if (_obj.ObjectInside.name_object.Contains("SL"))
        {
            name_text.text = Singleton.Instance.TextManager.GetText("songs_letters", _obj.ObjectInside.name_object, "name");
        }
        else
        {
            name_text.text = Singleton.Instance.TextManager.GetText("letters_name",_obj.ObjectInside.name_object, "name");
        }
        
        number_text.text = _index.ToString();

        AdjustSizeByCharacters();
    }


    /// <summary>
    /// Worked example with an initial height of 30 and the default limit of 15: a 20-character name
    /// gives a height of 60, or 64 in Chinese. A 10-character name gives 30, or 34. Chinese also
    /// lowers the font size by 4.
    /// </summary>
    void AdjustSizeByCharacters()
    {
        float extra_heigh = 0;

        if (Singleton.Instance.TextManager.language_enum == LANGUAGES.CHINESE)
        {
            extra_heigh = 4;
            name_text.fontSize = initial_font_size - 4;
        }
        else
        {
            name_text.fontSize = initial_font_size;
        }



        Vector2 size = GetComponent<RectTransform>().sizeDelta;

        // The limit counts characters, not rendered width, and a long name is given room for
        // exactly two lines.
        if (name_text.text.Length > max_characters_by_line)
        {
            size.y = initial_height * 2 + extra_heigh;
        }
        else
        {
            size.y = initial_height + extra_heigh;
        }

        GetComponent<RectTransform>().sizeDelta = size;
    }



    /// <summary>
    /// Shows the arrow, passes the slot together with the IsFirst and IsLast flags to the screen,
    /// and makes this object the EventSystem selection.
    /// </summary>
    public void Select()
    {
        arrow_image.gameObject.SetActive(true);

        screen.ShowObject(obj_slot, IsFirst, IsLast);

        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void ShowFull()
    {
        screen.ShowObject(obj_slot, IsFirst, IsLast);
    }

    public void Unselect()
    {
        arrow_image.gameObject.SetActive(false);

        screen.Hide();
    }

    public void Activate()
    {
        IsActive = true;

        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        IsActive = false;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clicks go through the display's SelectButtonAtIndex, so the previous row is unselected and
    /// the display's index follows the click.
    /// </summary>
    public void OnClick()
    {
        screen.DisplayDocuments.SelectButtonAtIndex(IndexInList);
    }
}
