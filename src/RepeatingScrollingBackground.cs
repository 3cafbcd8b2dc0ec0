/*
 * Scrolls a background texture in step with a tk2d scrollable area by moving the offset of its
 * material's main texture.
 */
using System;
using UnityEngine;

[Serializable]
public class RepeatingScrollingBackground : MonoBehaviour
{
  public tk2dUIScrollableArea scroller;

  public RepeatingScrollingBackground() : base()
  {
  }

  // Awake is called when the script instance is being loaded.
  public virtual void Awake()
  {
    this.scroller.OnScroll += this.onScroll;
  }

  private void onScroll(tk2dUIScrollableArea scroller)
  {
    if (scroller.isXAxis)
    {
      // The horizontal content position is negated, while the vertical one is used as is.
      this.scroll(-scroller.contentContainer.transform.localPosition.x, 0);
    }
    else
    {
      this.scroll(0, scroller.contentContainer.transform.localPosition.y);
    }
  }

  private void scroll(float xUnits, float yUnits)
  {
    // Units are divided by the screen size in world units, so one screen of scrolling moves the
    // offset by 1. Because sharedMaterial is changed, every renderer using that material shifts
    // too.
    float xAmount = (float)(xUnits / (ScreenSize.nativeWidth / ScreenSize.ppm));
    float yAmount = (float)(yUnits / (ScreenSize.nativeHeight / ScreenSize.ppm));
    Vector2 offset = gameObject.renderer.sharedMaterial.mainTextureOffset;
    offset.x = xAmount;
    gameObject.renderer.sharedMaterial.mainTextureOffset = offset;
    offset = gameObject.renderer.sharedMaterial.mainTextureOffset;
    offset.y = yAmount;
    gameObject.renderer.sharedMaterial.mainTextureOffset = offset;
  }
}
