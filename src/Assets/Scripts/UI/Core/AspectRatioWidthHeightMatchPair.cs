/*
 * Inspector-editable pair of an aspect ratio (at least 0.001) and a 0-to-1 match weight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Core
{
    [Serializable]
    public struct AspectRatioWidthHeightMatchPair
    {
        [Min(0.001f)]
        public  float  m_fAspectRatio;
        [Range(0f, 1f)]
        public  float  m_fMatch;
    }
}
