// Stand-in for the Unity engine, kept to the members this project calls.
using System;

namespace UnityEngine;

public class Material : Object
{
    public Texture2D mainTexture;
    public Material() { }
    public Material(Material source)
    {
        name = source.name;
        mainTexture = source.mainTexture;
    }
}
public class Renderer : Component
{
    public Material sharedMaterial;
    [NonSerialized] bool own;
    // The first read makes the renderer's own copy, named "<name> (Instance)".
    public Material material
    {
        get
        {
            if (!own && sharedMaterial) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
            own = true;
            return sharedMaterial;
        }
        set
        {
            sharedMaterial = value;
            own = true;
        }
    }
}

public class AnimationClip : Object
{
    public float length;
}
public class Animation : Component
{
    public AnimationClip clip;
    /// <summary>
    /// Both Play overloads do nothing in this stub, unlike Unity, where they start the animation.
    /// </summary>
    public void Play() { }
    public void Play(string animation) { }
}

public class AudioClip : Object
{
}
public class AudioSource : Component
{
    public AudioClip clip;
    /// <summary>
    /// Plays nothing here, unlike Unity.
    /// </summary>
    public void Play() { }
}
public static class AudioListener
{
    public static bool pause;
}

public class TextAsset : Object
{
    public string text { get; }
    public TextAsset(string text) => this.text = text;
}
