using System;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>How strongly a controller's two motors vibrate, and for how long.</summary>
    [Serializable]
    public class RumbleData
    {
        [SerializeField, Range(0f, 1f)] private float m_fLeftMotor = 0.5f;
        [SerializeField, Range(0f, 1f)] private float m_fRightMotor = 0.5f;
        [SerializeField, Min(0f)] private float m_fDuration = 0.1f;

        public float fLeftMotor => m_fLeftMotor;
        public float fRightMotor => m_fRightMotor;
        public float fDuration => m_fDuration;
    }
}
