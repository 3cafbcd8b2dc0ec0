/*
 * Recycles SoundWrapper objects. Get pops a pooled wrapper, or creates one with a new AudioSource
 * added to this GameObject, and binds the clip to it. dispose clears the clip and follow-on clips
 * and pushes the wrapper back for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SoundPool : MonoBehaviour
{
    Stack<SoundWrapper> wrapperPool = new Stack<SoundWrapper> ();

    public virtual SoundWrapper Get (AudioClip audioClip)
    {
        SoundWrapper wrapper = null;
        if (wrapperPool.Count == 0)
        {
            wrapper = (SoundWrapper)ScriptableObject.CreateInstance ("SoundWrapper");
            wrapper.audioSource = gameObject.AddComponent<AudioSource> ();
        } else {
            wrapper = wrapperPool.Pop ();
        }
        wrapper.audioClip = audioClip;
        wrapper.audioSource.clip = audioClip;
        return wrapper;
    }

    public virtual void dispose (SoundWrapper wrapper) {  
        wrapper.next = null;
        wrapper.audioClip = null;
        wrapperPool.Push (wrapper);
    }
     
    public virtual void empty ()
    {
        // Replaces the stack, so later Get calls build new wrappers.
        wrapperPool = new Stack<SoundWrapper> ();
    }
}
