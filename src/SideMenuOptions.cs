/*
 * Serializable set of four side menu options; Energy comes first, so it is the zero default.
 */
using System;

[Serializable]
public enum SideMenuOptions
{
  Energy,
  Racquets,
  Shoes,
  Customize
}
