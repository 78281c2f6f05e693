/*
 * Runs a full-screen document viewer used in two instances, chosen by type_UI: a PAPER instance
 * registers as UIDocuments on the singleton and any other as UIPolaroids. Start gathers every
 * child SDocumentViewer, keyed by its document type, and hides them. Each ShowObject or
 * ShowPolaroid turns the canvas on, hides every viewer, activates the one for the type, fills its
 * image and text, and sets the two arrow children. Arrow clicks forward to whichever inventory
 * screen registered itself in its Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SUIDocumentsObjects : SUIBaseScreen {
    [SerializeField] private TYPE_DOCUMENT type_UI;
    private Inventory.ObjectInventory object_asset;
    public GameObject arrows_go;
    private Dictionary<TYPE_DOCUMENT, SDocumentViewer> dic_document_viewers = new Dictionary<TYPE_DOCUMENT, SDocumentViewer>();
    private List<SDocumentViewer> list_viewers = new List<SDocumentViewer>();
    /// <summary>
    /// Taken from the PAPER viewer's Image in Start, if a PAPER viewer exists.
    /// </summary>
    private Sprite default_sprite;
    private SDocumentViewer actual_viewer;
    [HideInInspector]
    public SPolaroidScreen polaroids_screen;
    [HideInInspector]
    public DocumentsObjectsScreen documents_screen;
    [SerializeField] private SoloFilledButton button_tweet;

    public SoloFilledButton ButtonTweet { get { return button_tweet; } }

    public void Awake () {
        // Registered in Awake so that the screens' Start methods can find this instance and attach
        // themselves.
        if (type_UI == TYPE_DOCUMENT.PAPER)
            Singleton.Instance.UIDocuments = this;
        else
            Singleton.Instance.UIPolaroids = this;

        Initialize();
        ActivateAndDeactivateCanvas();
    }
	
	void Start () {
        InitializeViewers();
        
        SDocumentViewer _paper_viewer;
        dic_document_viewers.TryGetValue(TYPE_DOCUMENT.PAPER, out _paper_viewer);
        if(_paper_viewer != null)
        {
            default_sprite = _paper_viewer.GetComponent<Image>().sprite;
        }
	}

    void Update () {
    }
	
    private void InitializeViewers()
    {
        // The same children, inactive ones included, fill both a list used for hiding and a
        // dictionary used for lookup. Two viewers with the same type make Dictionary.Add throw.
        list_viewers.AddRange(GetComponentsInChildren<SDocumentViewer>(true));
        SDocumentViewer[] _viewers = GetComponentsInChildren<SDocumentViewer>(true);
        for (int i = 0; i < _viewers.Length; i++)
        {
            dic_document_viewers.Add(_viewers[i].TypeDocument, _viewers[i]);
            _viewers[i].Initialize();
            _viewers[i].gameObject.SetActive(false);
        }
    }

    private void HideAllDocuments()
    {
        for (int i = 0; i < list_viewers.Count; i++)
        {
            list_viewers[i].gameObject.SetActive(false);
        }
    }

    public void ShowObject(ObjectAsset _asset, bool _left_arrow = true, bool _right_arrow = true)
    {
        // Unwraps the asset's inventory object and goes through the ObjectInventory overload.
        object_asset = _asset.obj;
        ShowObject(object_asset, _left_arrow, _right_arrow);

    }
    
    public void ShowPolaroid(Sprite _polaroid_img, bool _left_arrow = true, bool _right_arrow = true)
    {
        canvas_go.SetActive(true);
        HideAllDocuments();

        // Polaroids always use the PHOTO viewer, with the text cleared; if there is none, an error
        // is logged and the arrows are still set.
        dic_document_viewers.TryGetValue(TYPE_DOCUMENT.PHOTO, out actual_viewer);
        if (actual_viewer != null)
        {
            actual_viewer.gameObject.SetActive(true);
            actual_viewer.SetImageSprite(_polaroid_img);
            actual_viewer.SetText(string.Empty);
        }
        else
            Debug.LogError("Type of document not founded");

        // An arrow child is active when its flag is false: passing _left_arrow = true (the first
        // item) hides child 0.
        arrows_go.transform.GetChild(0).gameObject.SetActive(!_left_arrow);
        arrows_go.transform.GetChild(1).gameObject.SetActive(!_right_arrow);
    }
    public void ShowObject(Inventory.ObjectInventory _obj, bool _left_arrow = true, bool _right_arrow = true)
    {
        object_asset = _obj;
        ShowObject(_left_arrow, _right_arrow, object_asset.type_document);

    }

    public void ShowObject(bool _left_arrow = true, bool _right_arrow = true, TYPE_DOCUMENT _type_document = TYPE_DOCUMENT.NONE)
    {
        canvas_go.SetActive(true);
        HideAllDocuments();
        // With NONE, the canvas is already on and every viewer hidden, so it returns with an empty
        // canvas and the arrows unchanged.
        if (_type_document == TYPE_DOCUMENT.NONE)
        {
            Debug.LogError("Document type is NONE");
            return;
        }
        dic_document_viewers.TryGetValue(_type_document, out actual_viewer);
        if (actual_viewer != null)
        {
            actual_viewer.gameObject.SetActive(true);
            // The icon is replaced only when the object has one; otherwise the viewer keeps its
            // previous sprite.
            if (object_asset != null && object_asset.object_icon != null)
            {
                actual_viewer.SetImageSprite(object_asset.object_icon);
            }
            actual_viewer.SetText(Singleton.Instance.TextManager.GetLetterDescription(object_asset));
        }
        else
            Debug.LogError("Type of document not founded");

        arrows_go.transform.GetChild(0).gameObject.SetActive(!_left_arrow);
        arrows_go.transform.GetChild(1).gameObject.SetActive(!_right_arrow);
    }

    public void Hide()
    {
        canvas_go.SetActive(false);
    }

    public void ClickLeftArrow()
    {
        // PHOTO instances forward to the polaroid screen and every other type to the document
        // screen.
        if(type_UI == TYPE_DOCUMENT.PHOTO)
        {
            polaroids_screen.OnInputLeftDown();
        }else
        {
            documents_screen.OnInputLeftDown();
        }
    }

    public void ClickRightArrow()
    {
        if (type_UI == TYPE_DOCUMENT.PHOTO)
        {
            polaroids_screen.OnInputRightDown();
        }
        else
        {
            documents_screen.OnInputRightDown();
        }
    }
    
}
