/*
 * Editor-creatable asset holding an ordered list of SEnumEmoji assets. ListStringSentence offers
 * the same sentence as each emoji's ID_NAME.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
[CreateAssetMenu(fileName ="BaseSentence",menuName ="Solo/EmojiSentence")]
public class SEmojiSentence : ScriptableObject{

    [SerializeField]
    List<SEnumEmoji> list_emojis_sentence = new List<SEnumEmoji>();

    #region Getters&Setters

    public List<SEnumEmoji> ListEmojiSentence {
        get {
            return list_emojis_sentence;
        }
        
    }

    List<string> list_string_sentence = new List<string>();
    public List<string> ListStringSentence {
        get {
            // The string list is built on first read and then cached. Once it is filled it is
            // never rebuilt, so later edits to the emoji list do not show. An empty emoji list
            // returns the empty cache.
            if(list_string_sentence.Count==0 && list_emojis_sentence.Count>0) {
                list_string_sentence = new List<string>();
                for (int i = 0; i < list_emojis_sentence.Count; i++) {
                    list_string_sentence.Add(list_emojis_sentence[i].ID_NAME);
                }
            };
            return list_string_sentence;
        }
    }



    #endregion
}
