/*
 * Interactable linked to an SMoleHole. Interaction works only while that mole is in NORMAL state:
 * it blocks the player and shows a filled button whose callbacks are the mole's DoInteraction and
 * the player release. RefreshCollider turns this object's collider off for one frame and then on
 * again.
 */
using UnityEngine;
using System.Collections;

public class SIOMoleInteracion : IOBasicObject
{
   //private------------------
    private SMoleHole mole_linked = null;

   //methods------------------
    #region Getters & Setters
    public SMoleHole MoleLinked
    {
        get { return mole_linked; }
        set  {mole_linked = value; }
    }
    #endregion

    override protected bool IsHeightDependant
    {
        get { return false; }
    }

    override public TYPE_UI_INTERACT TypeInteractUI
    {
        get { return TYPE_UI_INTERACT.PET; }
    }

    override public void Start()
    {
        base.Start();

        CanInteract = false;
    }

    override public void InteractWithPlayer(SCharacterManager _character)
    {
        // mole_linked must be assigned through MoleLinked before any interaction reaches this
        // line.
        if(mole_linked.mole_state == SMoleHole.MOLE_STATE.NORMAL){
            BlockPlayerInFilledButton();

            Singleton.Instance.UI_Manager.ShowFilledButton(mole_linked.DoInteraction, ReleasePlayerInFilledButton);
        }
    }

    public void RefreshCollider()
    {
        StartCoroutine(RefreshRutine());
    }

    IEnumerator RefreshRutine()
    {
        Collider aux_collider = this.GetComponent<Collider>();
        // Runs the off-then-on toggle, one frame apart, only while the collider's object is active
        // in the hierarchy.
        if (aux_collider.gameObject.activeInHierarchy)
        {
            aux_collider.enabled = false;
            yield return null;
            aux_collider.enabled = true;
        }
    }
}
