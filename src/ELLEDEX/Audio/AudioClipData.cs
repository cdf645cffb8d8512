/*
 * Pairs an audio clip with a playback volume from 0 to 1, default 1, which a pooled source applies
 * when it plays the clip.
 */
using UnityEngine;

namespace ELLEDEX.Audio
{
    public class AudioClipData : ScriptableObject
    {
        [SerializeField] private AudioClip m_clip = null;
        [SerializeField, Range(0f, 1f)] private float m_fVolume = 1f;

        public AudioClip Clip => m_clip;
        public float fVolume => m_fVolume;
    }
}
