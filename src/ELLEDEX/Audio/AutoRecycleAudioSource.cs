/*
 * Wraps the AudioSource on the same GameObject as one pooled slot. Play marks it in use and starts
 * the clip with its volume and looping. Update frees it once the source is no longer playing, so
 * one-shots return to the pool by themselves while loops stay taken until StopPlaying.
 */
using UnityEngine;

namespace ELLEDEX.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AutoRecycleAudioSource : MonoBehaviour
    {
        private AudioSource m_audioSource;

        public bool bInUse { get; private set; }

        private void Awake()
        {
            m_audioSource = GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (bInUse && !m_audioSource.isPlaying)
            {
                StopPlaying();
            }
        }

        internal void Play(AudioClipData _audioClipData, bool _bLoop)
        {
            bInUse = true;
            m_audioSource.clip = _audioClipData.Clip;
            m_audioSource.volume = _audioClipData.fVolume;
            m_audioSource.loop = _bLoop;
            m_audioSource.Play();
        }

        /// <summary>Stops the sound and frees the source for the next one.</summary>
        public void StopPlaying()
        {
            m_audioSource.Stop();
            bInUse = false;
        }
    }
}
