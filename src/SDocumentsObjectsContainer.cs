/*
 * Holds one SDocumentViewer per TYPE_DOCUMENT, gathered from the children including inactive ones.
 * It shows at most one viewer at a time, filled with the object's icon and its localized letter
 * description. ShowDocument first hides every viewer and then picks one by the object's document
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Inventory;

public class SDocumentsObjectsContainer : MonoBehaviour {

    public GameObject button_go;

    Dictionary<TYPE_DOCUMENT, SDocumentViewer> dic_document_viewers = new Dictionary<TYPE_DOCUMENT, SDocumentViewer>();
    List<SDocumentViewer> list_viewers = new List<SDocumentViewer>();
    SDocumentViewer actual_viewer;

    public SPageNumbers page_numbers;
	// Use this for initialization
	void Awake () {
        InitializeViewers();
	}
	
	void Start () {
		
	}

    void Update()
    {

    }

    void InitializeViewers()
    {
        // Children are collected twice: this list is used for hiding, and the dictionary for
        // lookup by TypeDocument. If two viewers share a TypeDocument, Dictionary.Add throws
        // during Awake.
        list_viewers.AddRange(GetComponentsInChildren<SDocumentViewer>(true));

        SDocumentViewer[] viewer_arr = GetComponentsInChildren<SDocumentViewer>(true);

        for (int i = 0; i < viewer_arr.Length; i++)
        {
            dic_document_viewers.Add(viewer_arr[i].TypeDocument, viewer_arr[i]);

            viewer_arr[i].Initialize();
            // Each viewer is initialized and then hidden, so none is visible until ShowDocument
            // picks one.
            viewer_arr[i].gameObject.SetActive(false);
        }

    }

    public void SetScreen(DocumentsObjectsScreen _screen)
    {
       
    }

    void HideAllDocuments()
    {
        for (int i = 0; i < list_viewers.Count; i++)
        {
           
                list_viewers[i].gameObject.SetActive(false);
           
        }
    }

    public void ShowDocument(InventorySlot _obj_asset)
    {
        ShowDocument(true, _obj_asset.ObjectInside);
    }

    public void ShowDocument(bool _value, ObjectInventory _object = null)
    {
        HideAllDocuments();

        // A null object falls back to the NONE key, so it shows whatever viewer is registered for
        // NONE.
        TYPE_DOCUMENT type = TYPE_DOCUMENT.NONE;
        if (_object != null)
        {
            type = _object.type_document;
        }
        // When no viewer matches, TryGetValue sets actual_viewer to null, so the field never keeps
        // a previous viewer.
        dic_document_viewers.TryGetValue(type, out actual_viewer);

        if(_value)
        {
            if (actual_viewer != null)
            {
                actual_viewer.gameObject.SetActive(true);

				// The viewer's existing sprite stays in place when the object has no icon. The
				// description is set either way.
				if(_object!=null && _object.object_icon!= null)
				{
					actual_viewer.SetImageSprite(_object.object_icon);
				}

                actual_viewer.SetText(Singleton.Instance.TextManager.GetLetterDescription(_object));
            }
            else
            {
                Debug.LogError("Type of document not founded");
            }
        }
        else
        {
            // HideAllDocuments has already hidden this viewer, so this branch only repeats the
            // hide.
            if (actual_viewer != null)
            {
                actual_viewer.gameObject.SetActive(false);
            }
        }

        
    }
}
