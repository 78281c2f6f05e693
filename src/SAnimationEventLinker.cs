/*
 * Bridges animation events to code. EventInvoke, which is virtual so subclasses can extend it,
 * forwards an int to the MyEvent UnityEvent. SetClipEventParameter rewrites the int argument of
 * every event on a named clip.
 */
using UnityEngine;
using UnityEngine.Events;

public class SAnimationEventLinker : MonoBehaviour {

    private Animator animator;
    private SEventInt my_event=new SEventInt();
    // Use this for initialization
    void Start () {
        animator = GetComponent<Animator>();
    }

    public SEventInt MyEvent {
        get {
            return this.my_event;
        }
    }

    public virtual void EventInvoke(int _num) {
        if(my_event!=null) my_event.Invoke(_num);
    }

    /// <summary>
    /// Needs the Animator cached in Start. Only the first clip whose name matches is changed; its
    /// events array is edited and assigned back to the clip. With no match, nothing changes.
    /// </summary>
    public void SetClipEventParameter(string _clipname,int _param) {
        bool finished = false;
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        for(int i=0,length=clips.Length;i<length && !finished;i++) {
            if(clips[i].name==_clipname) {
                finished = true;
                AnimationEvent[] clip_events = clips[i].events;
                for(int j=0;j<clip_events.Length;j++) {
                    clip_events[j].intParameter = _param;
                }
                clips[i].events = clip_events;
            }
        }
    }
}

public class SEventInt : UnityEvent<int> {

}
