/*
 * Drives an Animator's select flag from pointer hover and from direct calls, so a card highlights
 * both under the mouse and under gamepad selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SUICharacterSelectAnimController : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler {

    Animator my_animator = null;
    bool anim_true = false;

    // Use this for initialization
    void Start () {
		
	}

    #region Actions Methods

    /// <summary>
    /// The Animator is fetched on first use and cached, so either method may be called first.
    /// </summary>
    public void DoAnimation()
    {
        if(my_animator == null)
        {
            my_animator = GetComponent<Animator>();
        }

        my_animator.SetBool("select", true);
    }

    public void ResetAnimation()
    {
        if (my_animator == null)
        {
            my_animator = GetComponent<Animator>();
        }

        my_animator.SetBool("select", false);
    }

    #endregion

    #region Events Methods

    public void OnPointerEnter(PointerEventData eventData)
    {
        DoAnimation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ResetAnimation();
    }

    #endregion
}
