/*
 * Holds an emoji type set in the inspector and exposes it read-only.
 */
using UnityEngine;
using UnityEngine.UI;

public class SEmojiID : MonoBehaviour
{
    [SerializeField]
    TYPE_EMOJI my_type_emoji;
    public TYPE_EMOJI TypeEmoji
    {
        get
        {
            return my_type_emoji;
        }
    }

}
