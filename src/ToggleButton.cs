using System;
using UnityEngine;

[Serializable]
public class ToggleButton
{
    public GameObject go;
    public tk2dUIToggleControl toogle;

    /// <summary>
    /// The toggle control is cast to tk2dUIToggleButton to set the on and off objects and the
    /// starting state.
    /// </summary>
    public ToggleButton(string name, GameObject onStateGO, GameObject offStateGO, bool isOn)
    {
        go = new GameObject(name);
        toogle = go.AddComponent<tk2dUIToggleControl>() as tk2dUIToggleControl;
        ((tk2dUIToggleButton)toogle).onStateGO = onStateGO;
        ((tk2dUIToggleButton)toogle).offStateGO = offStateGO;
        ((tk2dUIToggleButton)toogle).IsOn = isOn;
    }

    public virtual void setOn()
    {
        ((tk2dUIToggleButton)toogle).IsOn = true;
    }

    public virtual void setOff()
    {
        ((tk2dUIToggleButton)toogle).IsOn = false;
    }
}
