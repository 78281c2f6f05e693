/*
 * Picks a totem talk variation on each state entry, never repeating one until all have been used.
 * On exit it fades the Totems layer to 0, passing 0.4, and clears the talking_totem bool.
 */
using System.Collections.Generic;
using UnityEngine;

public class SABTotemTalkRandom : StateMachineBehaviour
{

    [SerializeField]
    private int num_variations;
    private List<int> list_remaining_index = new List<int>();

    public SABTotemTalkRandom()
    {
        FillListIndex();
    }
    private void FillListIndex()
    {
        list_remaining_index.Clear();
        for (int i = 0; i < num_variations; i++)
        {
            list_remaining_index.Add(i);
        }
    }
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (list_remaining_index.Count == 0)
        {
            FillListIndex();
        }
        // The int overload of Random.Range excludes its max, so index is always a valid slot; e.g.
        // with 3 variations the list [0,1,2] loses one value per entry and is refilled before the
        // fourth.
        int index = Random.Range(0, list_remaining_index.Count);
        animator.SetFloat("IdleIndexTotem", list_remaining_index[index]);
        list_remaining_index.RemoveAt(index);
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0f, 0.4f);
        animator.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, false);
    }
}
