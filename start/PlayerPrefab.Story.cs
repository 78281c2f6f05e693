// The player's part for the story: the camera's scripted moves (SCameraInsertInstructions,
// on the camera, where the camera's script state reads it), which the totem's after-talk plays
// to hand the camera back once the player has turned the rudder.
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        static partial void StoryParts(GameObject _body)
        {
            Kit.Add<SCameraInsertInstructions>(_body.transform.parent.Find("CharacterCamera").gameObject);
        }
    }
}
