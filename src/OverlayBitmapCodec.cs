using System;

/// <summary>
/// Saves the OverlayBitmap component by its plain fields only: the pictures it shows belong to the fresh engine, built from
/// the config.
/// </summary>
[Serializable]
public class OverlayBitmapCodec : ReflectionObjectCodec
{
}
