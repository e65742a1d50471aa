/*
 * The central audio player, published in Instance during Awake. It loads every clip under
 * Resources/Sounds into a name-keyed dictionary. Play calls use the caller's clip only for its
 * name, so a clip that is not in that folder just logs a warning. Unnamed loops share
 * loopSoundSource and can be delayed through Update. Named loops each get a child GameObject with
 * its own AudioSource, tracked in loopObjectsList until StopLoopSound destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]

public class SoundPlayerGame2 : MonoBehaviour
{
    public static SoundPlayerGame2 Instance;

    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;
    public AudioSource[] sources;

    private bool isSoundMuted;
    private float delayedLoopPlay;
    private float delayedPlay;
    private AudioClip delayedLoopClip;
    private AudioClip delayedClip;
    private bool canStop;

    // List of sounds
    Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject> ();

    #region MonoBehaviour
    void Awake() { Instance = this; GetAllSounds(); }

    void Start(){ }

    void Update() {
        // canStop marks a pending delayed loop, and StopDelayedSound clears it, so stopping the
        // shared loop also cancels the countdown. When the countdown reaches zero, the clip starts
        // on the shared source.
        if ( delayedLoopPlay > 0 && canStop) {
            delayedLoopPlay -= Time.deltaTime;
            if ( delayedLoopPlay <= 0 ) {
                delayedLoopPlay = 0;
                PlayLoopSound(delayedLoopClip, 0f, string.Empty);
            }
        }
    }
    #endregion

    void GetAllSounds() {
        var allSounds = Resources.LoadAll("Sounds");
        if (allSounds.Length > 0) {
            foreach (var sound in allSounds) {
                // Every asset in the folder is cast to AudioClip, so a non-clip asset throws
                // InvalidCastException. Two clips with the same name make Add throw
                // ArgumentException.
                var clip = (AudioClip)sound;
                sounds.Add(clip.name, clip);
            }
        } else
            Debug.LogWarning ("Can't find sounds in dir _assets/Resources/Sounds_!");
    }

    #region Main play sound and play loop sound with clip from script
    /// <summary>
    /// PlayOneShot lets several one-shots overlap on the same source.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
                oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
            else
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
        }
        else
            Debug.LogWarning("Audioclip not attached to script");
    }

    public void PlayLoopSound (AudioClip clip, float delay = 0, string postfix = "")
    {
        if (clip)
        {
            if ( sounds.ContainsKey(clip.name) )
            {
                // A non-zero delay only schedules the clip. The postfix is not kept, so delayed
                // loops always play on the shared source.
                if ( delay == 0 ) 
                {
                    if ( postfix == string.Empty ) {
                        // If the shared source is already playing, it is left alone, and the new
                        // clip is ignored until StopLoopSound(empty) is called.
                        if (!loopSoundSource.isPlaying)
                        {
                            loopSoundSource.clip = sounds[clip.name];
                            loopSoundSource.loop = true;
                            loopSoundSource.Play();
                        }
                    } else {
                        CreateLoopObject(clip, postfix);
                    }
                }
                else
                {
                    delayedLoopPlay = delay;
                    delayedLoopClip = clip;
                    canStop = true;
                }
            }
            else
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
        }
        else
            Debug.LogWarning("Audioclip not attached to script");
    }
    #endregion

    void CreateLoopObject (AudioClip clip, string postfix) {
        GameObject go = new GameObject();
        // Parented to this player so loop objects live under it. The postfix must not already be a
        // key in loopObjectsList.
        go.transform.parent = transform;
        go.AddComponent<AudioSource> ();
        go.name = "LoopSoundObject_" + postfix;
        go.GetComponent<AudioSource>().clip = sounds[clip.name];
        go.GetComponent<AudioSource>().loop = true;
        go.GetComponent<AudioSource>().Play();
        loopObjectsList.Add(postfix, go);
    }

    #region Stop play with or without delay
    public void StopLoopSound (string postfix = "")
    {
        // An empty postfix stops and clears the shared source and cancels any pending delayed
        // loop. Otherwise the named object is destroyed; an unknown name is ignored.
        if ( postfix == string.Empty ) {
            loopSoundSource.Stop();
            loopSoundSource.loop = false;
            loopSoundSource.clip = null;
            StopDelayedSound();
        } else if ( loopObjectsList.ContainsKey(postfix) ) {
            Destroy(loopObjectsList[postfix]);
            loopObjectsList.Remove(postfix);
        }
    }

    void StopDelayedSound()
    {
        if (canStop)
        {
            canStop = false;
            delayedLoopPlay = 0;
            delayedLoopClip = null;
        }
    }
    #endregion
    #region Other methods

    public void MuteSounds(bool flag) {
        // Only the inspector-listed sources are muted; loop objects created at runtime are not in
        // that array.
        foreach (var source in sources)
            source.mute = flag;
    }

    public void SetLoopPitch (float value) {
        loopSoundSource.pitch = value;
    }

    /// <summary>
    /// Applies to the shared source and to every loop object alive at the moment. Loops created
    /// later start at the AudioSource default volume.
    /// </summary>
    public void SetLoopVolume (float value) {
        loopSoundSource.volume = value;
        if (loopObjectsList.Count > 0) {
            foreach (var loopObject in loopObjectsList.Values)
            {
                loopObject.GetComponent<AudioSource>().volume = value;
            }
        }
    }
    #endregion
}
