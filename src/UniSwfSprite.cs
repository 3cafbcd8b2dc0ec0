/*
 * Wraps a uniSWF movie clip in its own GameObject with a MovieClipBehaviour. Both constructors
 * call init only for a non-null displayObject, so entity and movieClip stay null otherwise.
 * dispose empties the stage, clears the player context cache for each non-null clip field, and
 * destroys the entity.
 */
using UnityEngine;
using System;

[Serializable]
public class UniSwfSprite : Disposable
{
    public MovieClipBehaviour movieClip;
    public GameObject entity;
    public pumpkin.display.MovieClip animation;
    public pumpkin.display.MovieClip displayObject2;

    /// <summary>
    /// Same as the three-argument constructor with a scale of 1.
    /// </summary>
    public UniSwfSprite(pumpkin.display.MovieClip displayObject, string name)
    {
        if (displayObject != null) {
            init(displayObject, 1, name);
        }
    }

    public UniSwfSprite(pumpkin.display.MovieClip displayObject, double scale, string name)
    {
        if (displayObject != null) this.init(displayObject, scale, name);
    }

    /// <summary>
    /// Creates a GameObject with the given name and attaches the MovieClipBehaviour that dispose
    /// later reads.
    /// </summary>
    public virtual void init(pumpkin.display.MovieClip displayObject, double scale, string name)
    {
        scale *= ScreenSize.scale;
        entity = new GameObject();
        entity.name = name;
        movieClip = entity.AddComponent<MovieClipBehaviour>();
    }

    /// <summary>
    /// Call at most once per init: it destroys entity and nulls movieClip and the clip fields.
    /// </summary>
    public virtual void dispose()
    {
        // The check on movieClip uses UnityEngine.Object's bool conversion, which is false for a
        // null or destroyed component.
        if (movieClip && movieClip.stage != null)
            movieClip.stage.removeAllChildren();
        // The context cache is cleared once for each clip field that is still set, so it can be
        // cleared twice.
        if (displayObject2 != null) {
            pumpkin.swf.MovieClipPlayer.clearContextCache();
            displayObject2 = null;
        }
        if (animation != null) {
            pumpkin.swf.MovieClipPlayer.clearContextCache();
            animation = null;
        }
        // Destroying entity also removes the MovieClipBehaviour attached in init.
        GameObject.Destroy(entity);
        movieClip = null;
    }
}
