/*
 * Creates a new named GameObject carrying a tk2d toggle control, with the given on-state and
 * off-state objects and a starting state. setOn and setOff then flip that state.
 */
using System;
using UnityEngine;

[Serializable]
public class ToggleButton
{
    public GameObject go;
    public tk2dUIToggleControl toggle;

    /// <summary>
    /// Each call creates a fresh GameObject; onStateGO and offStateGO are only referenced, not
    /// reparented.
    /// </summary>
    public ToggleButton(string name, GameObject onStateGO, GameObject offStateGO, bool isOn)
    {
        go = new GameObject(name);
        // State is set through the tk2dUIToggleButton view of the control, as are setOn and
        // setOff.
        toggle = go.AddComponent<tk2dUIToggleControl>();
        ((tk2dUIToggleButton)toggle).onStateGO = onStateGO;
        ((tk2dUIToggleButton)toggle).offStateGO = offStateGO;
        ((tk2dUIToggleButton)toggle).IsOn = isOn;
    }

    public virtual void setOn()
    {
        ((tk2dUIToggleButton)toggle).IsOn = true;
    }

    public virtual void setOff()
    {
        ((tk2dUIToggleButton)toggle).IsOn = false;
    }
}
