/*
 * Keeps one static list of sources for all UI sounds, reusing the first free one and creating a
 * new GameObject with an AudioSource only when all are busy; the returned source lets a caller
 * stop a loop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>Plays UI sounds through pooled audio sources that free themselves when done.</summary>
    public static class UIAudio
    {
        private static readonly List<AutoRecycleAudioSource> s_liSources = new List<AutoRecycleAudioSource>();

        public static AutoRecycleAudioSource PlayOneShot(AudioClipData _audioClipData) => Play(_audioClipData, false);

        public static AutoRecycleAudioSource PlayLoop(AudioClipData _audioClipData) => Play(_audioClipData, true);

        private static AutoRecycleAudioSource Play(AudioClipData _audioClipData, bool _bLoop)
        {
            // Without clip data or a clip nothing plays and the caller gets null.
            if (_audioClipData == null || _audioClipData.Clip == null)
            {
                return null;
            }

            // Destroyed sources compare equal to null and are dropped first, so Find never hands
            // one back.
            s_liSources.RemoveAll(_source => _source == null);
            AutoRecycleAudioSource source = s_liSources.Find(_source => !_source.bInUse);
            if (source == null)
            {
                source = new GameObject("UIAudioSource", typeof(AudioSource), typeof(AutoRecycleAudioSource)).GetComponent<AutoRecycleAudioSource>();
                s_liSources.Add(source);
            }

            source.Play(_audioClipData, _bLoop);
            return source;
        }
    }
}
