/*
 * A ScriptableObject asset with two inspector-set timings kept at zero or above: text show time
 * (default 2) and fade duration (default 0.5).
 */
using UnityEngine;

namespace ELLEDEX.LoadingScreenSystem
{
    public class LoadingScreenConstants : ScriptableObject
    {
        [SerializeField, Min(0f)] private float m_fLoadingScreenTextShowTime = 2f;
        [SerializeField, Min(0f)] private float m_fFadeDuration = 0.5f;

        public float fLoadingScreenTextShowTime => m_fLoadingScreenTextShowTime;
        public float fFadeDuration => m_fFadeDuration;
    }
}
