/*
 * Pairs an animation clip with a root-motion flag; the actions use the clip's name as the animator
 * bool to set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaseWifeAnim", menuName = "Solo/WifeAnim")]
[System.Serializable]
public class SWifeAnimSO : ScriptableObject {

    public AnimationClip anim_clip;
    public bool apply_root_motion;

}
