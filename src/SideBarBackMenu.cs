/*
 * Serializable choice among MainMenu, EnergyPanel, CustomizeMenu and None.
 */
using System;

[Serializable]
public enum SideBarBackMenu
{
  MainMenu,
  EnergyPanel,
  CustomizeMenu,
  None
}
