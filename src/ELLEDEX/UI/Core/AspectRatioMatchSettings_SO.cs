/*
 * Maps an aspect ratio to a CanvasScaler match value using a serialized table of ratio-match
 * pairs. The table is read through a static instance that InitializeInstance must set before any
 * lookup.
 */
using UnityEngine;

namespace ELLEDEX.UI.Core
{
    public class AspectRatioMatchSettings_SO : ScriptableObject
    {
        [SerializeField] private AspectRatioWidthHeightMatchPair[] m_arData = default;

        private static AspectRatioMatchSettings_SO s_instance;

        public static void InitializeInstance(AspectRatioMatchSettings_SO _instance) => s_instance = _instance;

        public static float fGetAspectRatioMatch(float _fAspectRatio)
        {
            // Scanning from the end returns the last pair whose ratio is at or below the input.
            // With ratios 1.0, 1.5 and 2.0, an input of 1.78 skips 2.0 and takes 1.5, while an
            // input of 0.8 matches none and falls through to the first pair.
            for (int i = s_instance.m_arData.Length - 1; i >= 0; i--)
            {
                AspectRatioWidthHeightMatchPair pair = s_instance.m_arData[i];

                if (_fAspectRatio < pair.m_fAspectRatio)
                    continue;

				return pair.m_fMatch;
            }

			// If nothing is found, return the match of the first pair
			return s_instance.m_arData[0].m_fMatch;
        }
    }
}
