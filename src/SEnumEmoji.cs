/*
 * Editor-creatable data asset for one emoji: an ID_NAME, a sprite, a display size defaulting to 50
 * by 50, and a tint defaulting to white.
 */
using UnityEngine;
using System;



[Serializable]
[CreateAssetMenu(fileName ="BaseEmoji",menuName ="Solo/Emoji")]
public class SEnumEmoji : ScriptableObject{


    public string ID_NAME;
    public Sprite sprite_emoji;
    public Vector2 size_emoji= new Vector2(50,50);
    public Color color_emoji = Color.white;
    

}
