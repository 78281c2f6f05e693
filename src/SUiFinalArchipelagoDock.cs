/*
 * Basic question screen registered on the singleton as the end-of-archipelago UI.
 */
using UnityEngine;

public class SUIFinalArchipelagoDock : SUIBasicQuestion
{
    public override void Awake()
    {
        Singleton.Instance.UIEndOfArchipelago = this;
        base.Awake();
    }
}
