/*
 * A box type that carries ray receivers as children and turns them on or off as the box changes
 * state. Start resizes the colliders before base setup, collects every child receiver, including
 * inactive ones, and finds the parent island. State changes and destruction then act on that
 * receiver list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SBoxRayReceiver : SBaseBox
{
    private List<SIRayReceiver> list_receivers = new List<SIRayReceiver>();

    private IslandGenerator parent_island;
    [SerializeField]
    private bool is_45 = false;

    public bool Is45
    {
        get
        {
            return is_45;
        }
    }

    public override string SwitchBoxTypeSound
    {
        get
        {
            return "Water";
        }
    }

    [SerializeField]
    protected float speed_rotate = 10.0f;

    public override void Start()
    {

        // For 45-degree boxes, a collider whose height is exactly 1 is flattened to 0.56 in z, and
        // any other collider is flattened to 0.56 in y. Otherwise only the first collider becomes
        // a 0.99 cube, so at least one BoxCollider must exist.
        BoxCollider[] colliders = GetComponents<BoxCollider>();
        if (is_45)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].size.y == 1)
                {
                    colliders[i].size = new Vector3(0.99f, 0.99f, 0.56f);
                }
                else
                {
                    colliders[i].size = new Vector3(0.99f, 0.56f, 0.99f);
                }
            }
        }
        else
        {
            colliders[0].size = new Vector3(0.99f, 0.99f, 0.99f);
        }

        base.Start();

        // Passing true includes receivers on inactive children, so they can be switched on later.
        list_receivers.AddRange(GetComponentsInChildren<SIRayReceiver>(true));

        parent_island = TGScriptUtils.GetParentIsland(transform);
    }

    public override void OnCollisionEnter(Collision collision)
    {
        // Sticks to the touched box before the base collision handling runs.
        TGScriptUtils.StickToOtherBox(this);
        base.OnCollisionEnter(collision);
    }

    public override void BoxStateChanged()
    {
        base.BoxStateChanged();
        // NORMAL and AFFECTED_BY_WIND enable every receiver, and PULL disables them all. Any other
        // state leaves them as they are.
        switch (actual_state)
        {
            case BOX_STATE.NORMAL:
                for (int i = 0; i < list_receivers.Count; i++)
                {
                    list_receivers[i].SetActive(true);
                }
                break;
            case BOX_STATE.PULL:
                for (int i = 0; i < list_receivers.Count; i++)
                {
                    list_receivers[i].SetActive(false);
                }
                break;
            case BOX_STATE.AFFECTED_BY_WIND:
                for (int i = 0; i < list_receivers.Count; i++)
                {
                    list_receivers[i].SetActive(true);
                }
                break;
        }
    }

    public override SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType()
    {
        if (is_45)
        {
            return SGhostBoxManager.GHOSTBOXTYPE.WATER45;
        }
        else
        {
            return SGhostBoxManager.GHOSTBOXTYPE.WATER90;
        }
    }

    public override void DestroyBaseBox()
    {
        // Each receiver is disabled and told its energy is gone before the base destroys the box.
        for (int i = 0; i < list_receivers.Count; i++)
        {
            list_receivers[i].SetActive(false);
            list_receivers[i].LogicEnergyLost();
        }
        base.DestroyBaseBox();
    }
}
