/*
 * A tag panel whose Start clears each toggle's listeners and attaches an empty handler.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UITagBase : UIBase
{
    public Toggle[] m_togg;
    public GridLayoutGroup m_grid;

    public override bool Init(object data)
    {
        return true;
    }
    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < m_togg.Length; i++)
        {
            Toggle toggle = m_togg[i];
            // RemoveAllListeners removes only listeners added in code, not those set in the
            // inspector.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener((bool _ison) =>
            {
            });
        }
    }
    public override void Close()
    {
        base.Close();
    }


}
