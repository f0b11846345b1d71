/*
 * Registers in Library on Awake; Play picks the clip at the SceneName's index, so clips must
 * follow that order.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    [Header("Requirement")]
    public AudioSource source;
    public AudioClip[] clips;

    void Awake()
    {
        Library.music = this;
    }
    public void Play(SceneName scene)
    {
        source.clip = clips[(int)scene];
        source.Play();
    }
}
