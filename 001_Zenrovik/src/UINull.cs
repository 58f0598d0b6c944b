/*
 * Panel with no logic of its own; Init always succeeds, so OpenWindow registers it.
 */
using UnityEngine;

public class UINull : UIBase
{
    public override bool Init(object data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
    }
}
