/*
 * Holds the audio clips for shared UI sounds, such as button, menu and drag-drop feedback, in a
 * ScriptableObject. Each clip is exposed through a static property that reads the one assigned
 * Instance.
 */
using UnityEngine;
using ELLEDEX.Audio;

namespace ELLEDEX.UI.Core
{
    public class CoreUIAudioConstants : ScriptableObject
    {
        /// <summary>
        /// Only code in the same assembly can assign this. Until it does, every static clip
        /// accessor below uses the null-conditional read and returns null instead of throwing, so
        /// callers can ask for a sound before the asset is loaded.
        /// </summary>
        public static CoreUIAudioConstants Instance { get; internal set; }

        [SerializeField] private AudioClipData m_sfxButtonHover = default;
        public static AudioClipData SfxButtonHover => Instance?.m_sfxButtonHover;

        [SerializeField] private AudioClipData m_sfxButtonPress = default;
        public static AudioClipData SfxButtonPress => Instance?.m_sfxButtonPress;

		[SerializeField] private AudioClipData m_sfxLoopButtonHold = default;
		public static AudioClipData SfxButtonHold => Instance?.m_sfxLoopButtonHold;

        [SerializeField] private AudioClipData m_sfxMenuBack = default;
        public static AudioClipData SfxMenuBack => Instance?.m_sfxMenuBack;

        [SerializeField] private AudioClipData m_sfxMenuSwitchPage = default;
        public static AudioClipData SfxMenuSwitchPage => Instance?.m_sfxMenuSwitchPage;

        [SerializeField] private AudioClipData m_sfxDragDropStart = default;
        public static AudioClipData SfxDragDropStart => Instance?.m_sfxDragDropStart;

		[SerializeField] private AudioClipData m_sfxDragDropFinish = default;
		public static AudioClipData SfxDragDropFinish => Instance?.m_sfxDragDropFinish;

		[SerializeField] private AudioClipData m_sfxDragDropCancel = default;
		public static AudioClipData SfxDragDropCancel => Instance?.m_sfxDragDropCancel;

		[SerializeField] private AudioClipData m_sfxControlMapperIgnoreInput = default;
		public static AudioClipData SfxControlMapperIgnoreInput => Instance?.m_sfxControlMapperIgnoreInput;
	}
}
