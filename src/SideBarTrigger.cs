/*
 * Serializable trigger kinds; None comes first, so it is the zero default.
 */
using System;

[Serializable]
public enum SideBarTrigger
{
  None,
  Warning, 
  Email, 
  MainMenu
}
