/*
 * Registers itself on the singleton. At Start it indexes every SEnumEmoji asset loaded from the
 * Resources "Emojis" folder by its ID_NAME, so GetEmoji can find one by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SEmojiManager : SUIBaseScreen
{

    private Dictionary<TYPE_EMOJI, Image> dic_types_emoji = new Dictionary<TYPE_EMOJI, Image>();

    private Dictionary<string, SEnumEmoji> dic_types_emoji_new = new Dictionary<string, SEnumEmoji>();

    void Awake()
    {
        Singleton.Instance.EmojiManager = this;
        Initialize();
        ActivateAndDeactivateCanvas();
    }

	void Start () 
    {
        Object[] finded_emojis = Resources.LoadAll("Emojis");

        for (int i = 0; i < finded_emojis.Length; i++)
        {
            if (finded_emojis[i] is SEnumEmoji)
            {
                SEnumEmoji temp = (SEnumEmoji)finded_emojis[i];
                // Two assets with the same ID_NAME make Add throw an ArgumentException.
                dic_types_emoji_new.Add(temp.ID_NAME, temp);
            }
        }
    }

    public SEnumEmoji GetEmoji(string _type_emoji)
    {
        SEnumEmoji ret;
        // An unknown name returns null instead of throwing, and so does any lookup made before
        // Start has filled the dictionary.
        dic_types_emoji_new.TryGetValue(_type_emoji, out ret);
        return ret;
    }
}
