/*
 * Fills a UI Text with the string stored under its type and key for the current language. Awake
 * registers the component with the text manager, so later language changes refresh it, then caches
 * the Text component and writes the first string. Subclasses change the lookup by overriding
 * RefreshLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

public class STextListenerLocalizator : MonoBehaviour
{
    [SerializeField]
    protected string type;

    [SerializeField]
    protected string key;

    protected Text my_text;

    public string Type
    {
        get { return type; }
        set { type = value; }
    }

    public string Key
    {
        get { return key; }
        set { key = value; }
    }

    public virtual void Awake()
    {
        Singleton.Instance.TextManager.AddTextListenerLocalizator(this);
        InitializeText();
    }

    protected void InitializeText()
    {
        if (my_text != null)
            return;

        Text text = GetComponent<Text>();
        if (text != null)
        {
            my_text = text;
            RefreshLanguage();
        }
        else
        {
            Debug.LogError("Text component not found");
        }
    }

    public virtual void RefreshLanguage()
    {
        if (my_text == null)
            InitializeText();

        my_text.text = Singleton.Instance.TextManager.GetText(type, key);
    }
}
