/*
 * Spawns a ghost for the surrounding island once all islands have loaded, then shows or hides it
 * as the player moves between islands. Start finds the CharInitTrans and GhostTrans transforms
 * under the parent and subscribes to two events. The all-islands-loaded event triggers
 * CreateGhost. The island-change event triggers OnIslandChange. CreateGhost picks the ghost's
 * gender from the lover selection, places and parents the ghost at GhostTrans, hides it, and then
 * unsubscribes itself. OnIslandChange shows the ghost only while the current island is this
 * object's parent SIslandTrigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGhostEvent : IOBasicObject
{
    public Transform ghost_trans;
    public Transform char_init_trans;

    protected SGhostCharacter ghost;

    protected string ghost_animation_name;

    protected override bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }

    public override void Start()
    {
        base.Start();

        char_init_trans = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "CharInitTrans");
        ghost_trans = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "GhostTrans");

        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(CreateGhost, 12);
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(OnIslandChange);
    }

    public virtual void CreateGhost()
    {
        // Any lover gender other than MALE or FEMALE falls through to a NONBINARY ghost.
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, ghost_trans.position);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, ghost_trans.position);
        }
        else
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, ghost_trans.position);
        }

        if (ghost_trans != null)
        {
            ghost.transform.rotation = ghost_trans.rotation;
            ghost.transform.position = ghost_trans.position;
        }
        // Parenting to GhostTrans makes the ghost follow that transform from here on.
        ghost.transform.parent = ghost_trans.transform;
        ghost.Hide();

        // Unsubscribing after the first run keeps later load events from generating a second
        // ghost.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(CreateGhost);
    }


    protected virtual void OnIslandChange()
    {
        // Island changes that arrive before CreateGhost has produced a ghost are ignored.
        if (ghost == null)
        {
            return;
        }

        if (Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<SIslandTrigger>().transform)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public virtual void Show()
    {
        ghost.Show();
        // Sets the animator bool named by ghost_animation_name, which subclasses such as the
        // speech bubble event assign.
        ghost.GhostAnimator.SetBool(ghost_animation_name, true);
    }

    public virtual void Hide()
    {
        ghost.Hide();
    }

    public virtual void BackToNormal()
    {
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
}
