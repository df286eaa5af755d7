// Stand-in for SoundManager (an asset-store audio library driving the sound device): plays nothing, records and logs each clip.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    /// <summary>The names of the clips played, oldest first (null for a missing clip); tests read and clear it.</summary>
    public static readonly List<string> Played = new List<string>();

    public static void SetVolume(float volume)
    {
    }

    public static void Stop()
    {
    }

    public static void Play(AudioClip clip)
    {
        var name = clip != null ? clip.name : null;
        Played.Add(name);
        Console.Out.WriteLine("[Sound] play " + name);
    }
}
