/*
 * Shows a downloaded image as a Unity sprite, with an optional local silhouette texture while it
 * loads. load records the URL, subscribes to the shared downloader's loaded signal and requests
 * the image. onImageLoaded ignores other images; on a match it sets the sprite, unsubscribes and
 * dispatches onLoaded.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class SmartSprite : MonoBehaviour
{
    private AsyncActivityIndicator asyncActivityIndicator;
    private SpriteRenderer spriteRenderer;
    private bool isTextureSet;
    private Texture2D texture;
    private string imageURL;
    public Vector2 anchorPoint;
    public readonly Signal0 onLoaded;
    
    public SmartSprite()
    {
        this.anchorPoint = Vector2.one * 0.5f;
        this.onLoaded = new Signal0();
    }
    
    public virtual void Awake() {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }
    
    public virtual void load(string imageURL, string silhouetteId) {
        // Mark texture as not loaded for new URLs
        if (string.IsNullOrEmpty(this.imageURL) || this.imageURL != imageURL)
            isTextureSet = false;
        
        this.imageURL = imageURL;
    
        ImageDownloader.onImageLoaded.add(this.onImageLoaded);
        ImageDownloader.loadImage(imageURL);
        
        // set placeholder while image is loading
        if (!isTextureSet && !string.IsNullOrEmpty(silhouetteId))
        {
            texture = (Texture2D)Resources.Load("Textures/"+tk2dSystem.CurrentPlatform+"/"+silhouetteId, typeof(Texture2D));
            spriteRenderer.sprite = createSprite(texture);
        }
    }

    public virtual void onImageLoaded(string imageId, Texture2D texture) {
        // The downloader signal is shared by every listener, so only the id derived from this
        // sprite's URL is accepted.
        if (ImageDownloader.imageId(imageURL) == imageId)
        {
            isTextureSet = true;
            ImageDownloader.onImageLoaded.remove(this.onImageLoaded);
            this.texture = texture;
            spriteRenderer.sprite = createSprite(texture);
            this.onLoaded.dispatch();
        }
    }

    private Sprite createSprite(Texture2D texture)
    {
        // Pixels per unit is 20, or 40 on the 4x platform, so doubling both the pixels and the
        // divider keeps the same world size.
        float pixelRatioDivider = 20.0f; // 280.0f/14.0f
        if( tk2dSystem.CurrentPlatform == "4x" )
            pixelRatioDivider = 40.0f;
        
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), anchorPoint, pixelRatioDivider);
    }
    
    public virtual void OnDestroy() {
        // Unsubscribes from the shared signal so a destroyed sprite is no longer called.
        ImageDownloader.onImageLoaded.remove(this.onImageLoaded);
        this.onLoaded.removeAll();
    }
    
    public virtual void Main() {}
}
