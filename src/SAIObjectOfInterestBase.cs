/*
 * Base for things creatures can notice: MyType classifies the object and AiInteractable gates
 * whether detectors may pick it. ObjectLogic makes it non-interactable, and StartCooldown makes it
 * interactable again after 30 seconds, restarting the timer if one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SAIObjectOfInterestBase : MonoBehaviour
{
    public enum OBJECTTYPE { ANIMAL, FOOD, OTHER };
    public virtual OBJECTTYPE MyType { get { return OBJECTTYPE.OTHER; } }

    private bool ai_interactable = true;
    public bool AiInteractable { get { return ai_interactable; } set { ai_interactable = value; } }
    private IEnumerator cooldown_routine;

    public virtual void ObjectLogic()
    {
        ai_interactable = false;
    }

    protected void StartCooldown()
    {
        if(cooldown_routine != null)
        {
            StopCoroutine(cooldown_routine);
        }

        cooldown_routine = null;
        // Stopping the old routine first means only the latest call's 30 seconds decide when
        // interactability returns.
        cooldown_routine = Cooldown(30f);
        StartCoroutine(cooldown_routine);
    }

    public IEnumerator Cooldown(float _time)
    {
        yield return new WaitForSeconds(_time);
        ai_interactable = true;
    }
}
