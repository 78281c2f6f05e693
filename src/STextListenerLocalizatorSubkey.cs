/*
 * Adds a third lookup level, subkey, under type and key; the text is first filled from the base
 * Awake, which calls this override.
 */
using UnityEngine;
using UnityEngine.UI;

public class STextListenerLocalizatorSubkey : STextListenerLocalizator
{
    [SerializeField]
    private string subkey;

    public string SubKey
    {
        get { return subkey; }
        set { subkey = value; }
    }

    public override void RefreshLanguage()
    {
        my_text.text = Singleton.Instance.TextManager.GetText(type, key, subkey);
    }
}
