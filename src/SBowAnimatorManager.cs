/*
 * Drives a bow Animator. It registers itself on the shared singleton in Awake, then sets the
 * AimBow bool and fires the ShootBow trigger.
 */
using UnityEngine;

public class SBowAnimatorManager : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        Singleton.Instance.BowAnimatorManager = this;
    }

    private void Start()
    {
        // The Animator is fetched in Start, so the aim and shoot methods need Start to have run
        // first.
        animator = GetComponent<Animator>();
    }

    public void StartAimBow()
    {
        animator.SetBool("AimBow", true);
    }

    public void StopAimBow()
    {
        animator.SetBool("AimBow", false);
    }

    public void ShootBow()
    {
        animator.SetTrigger("ShootBow");
    }
}
