/*
 * Drives one grid icon for a craftable item. It mirrors a SoloFilledButton's fill progress into
 * fill_image every frame, shows the slot's icon and name through Refresh or ShowSiluette, and
 * plays the discovery animations on sibling objects. ShowSiluette and AnimationDiscover reach
 * siblings by index under the parent, so that child order must stay fixed: index 3 holds the inner
 * icon Image and Animator, and index 4 holds the inner circle.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemToCreateButton : Inventory.GridIconButton
{
	public Image fill_image;
	public SoloFilledButton filled_button;
    // Directorio al texto de los items que puedes crear
    private Text text_item_create;
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Caches the first Text on this object or its children; ShowSiluette, ClearReset and
        // Refresh all write through this reference.
        text_item_create = GetComponentInChildren<Text>();
        
    }

    protected override void Start()
    {
		Debug.Log("start itemtocreate");
		GetComponentInChildren<Text> ().text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        // Copied every frame, so the visible fill follows the filled button without any callback
        // between them.
        fill_image.fillAmount = filled_button.FillAmountButton;
    }

    public void ShowSiluette()
    {
        if (InventorySlot != null)
        {
            // Es el icono interior de la imagen
            transform.parent.GetChild(3).GetComponent<Image>().sprite = InventorySlot.ObjectInside.object_icon;
            text_item_create.gameObject.SetActive(true);
            text_item_create.text = InventorySlot.ObjectInside.name_object;
            Color c = image.color;
            c = Color.white;
            image.color = c;
        }
    }

    public void ClearReset()
    {
        text_item_create.text = string.Empty;
    }

    public void ResetFill()
    {
        fill_image.fillAmount = 0f;
    }

    public void AnimationDiscover()
    {
        Debug.Log("Animation launched");
        transform.parent.GetChild(3).GetComponent<Animator>().SetTrigger("LaunchAnimation");
        Color c = image.color;
        c = Color.white;
        image.color = c;

        // Es el icono del circulo interior de la imagen
        transform.parent.GetChild(4).gameObject.SetActive(true);
        transform.parent.GetChild(4).GetComponent<Animator>().SetTrigger("LaunchAnimation");
        AnimatorClipInfo[] m_CurrentClipInfo = transform.parent.GetChild(4).GetComponent<Animator>().GetNextAnimatorClipInfo(0);
        for(int i = 0; i < m_CurrentClipInfo.Length; i++)
        {
            Debug.Log("name animation " + m_CurrentClipInfo[i].clip.name);
            Debug.Log("duration animation " + m_CurrentClipInfo[i].clip.length);
        }
    }

    public override void Refresh()
    {
        if (InventorySlot != null)
        {
            image.sprite = InventorySlot.ObjectInside.object_icon;
            text_item_create.text = InventorySlot.ObjectInside.name_object;
        }
        else
        {
            // With no slot, the icon falls back to empty_image and the name is cleared.
            image.sprite = empty_image;
            text_item_create.text = string.Empty;
        }
    }
}
