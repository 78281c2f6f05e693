/*
 * Holds one viewer panel for a single document type. It exposes its inspector-set type, so
 * SUIDocumentsObjects can key it in a dictionary, and writes the sprite and text it is handed into
 * its Image and Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SDocumentViewer : MonoBehaviour {
    [SerializeField] private Image image_document;
    [SerializeField] private Text text_document;
    [SerializeField] private TYPE_DOCUMENT type_document;

    /// <summary>
    /// Must be unique among the viewers under one SUIDocumentsObjects, because their Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    public TYPE_DOCUMENT TypeDocument { get { return type_document; } }

    void Awake()
    {
        
    }

    public void Initialize()
    {
       
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public void SetImageSprite(Sprite _sprite)
    {
        image_document.sprite = _sprite;
    }

    public void SetText(string _text)
    {
        text_document.text = _text;
    }


}
