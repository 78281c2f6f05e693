/*
 * Basic question screen that registers itself on the singleton as the bench question UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUIBenchQuestion : SUIBasicQuestion
{
    public override void Awake()
    {
        base.Awake();
        Singleton.Instance.UIBenchQuestions = this;
    }

    public override void Start()
    {
        base.Start();
    }
}
