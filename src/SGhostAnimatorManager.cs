/*
 * Registers itself on the singleton in Awake, then forwards hashed bool ids to the Animator it
 * fetches in Start.
 */
using UnityEngine;

public class SGhostAnimatorManager : MonoBehaviour
{
    private Animator animator;
    public SGhostAnimatorHashIds animator_hash_id;

    private void Awake()
    {
        Singleton.Instance.GhostAnimatorManager = this;
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
        // Replaces any inspector-assigned value with the component on this same object.
        animator_hash_id = GetComponent<SGhostAnimatorHashIds>();
    }

    public void SetBool(int _id, bool _b)
    {
        animator.SetBool(_id, _b);
    }
}
