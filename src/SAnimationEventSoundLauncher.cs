/*
 * Animation-event receiver that also passes the sound name stored at the event's index to
 * SAudioManager.CheckIfCharacterIsNearEnough, unless the launcher counts as culled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SAnimationEventSoundLauncher : SAnimationEventLinker {

    [SerializeField]
    List<string> list_custom_sound_event=new List<string>();

    public override void EventInvoke(int _num) {
        // The index must fall in 0..Count-1: with three names, 3 or -1 play nothing. The base
        // event is raised either way.
        if (list_custom_sound_event.Count > 0 && _num>=0 && _num<list_custom_sound_event.Count && !LauncherIsCulledUnderwater()) {
            SAudioManager.CheckIfCharacterIsNearEnough(list_custom_sound_event[_num], gameObject);
        }
        base.EventInvoke(_num);
    }

    bool LauncherIsCulledUnderwater() {
        // The launcher counts as culled when any child skinned mesh sits on an active object but
        // has its renderer disabled.
        SkinnedMeshRenderer[] skin_renders = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0, length_i = skin_renders.Length; i < length_i; i++) {
            if (skin_renders[i].gameObject.activeInHierarchy &&  !skin_renders[i].enabled) {
                return true;
            }
        }
        return false;
    }

}
