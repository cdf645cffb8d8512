/*
 * Stores a hold length, SHORT by default, and turns it into seconds through
 * RewiredControllerManager: 0.5 or 1.5.
 */
using System;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    [Serializable]
    public class UIHoldInputData
    {
        [SerializeField] private UIHoldInputDuration m_eHoldDuration = UIHoldInputDuration.SHORT;

        public float fGetHoldInputDuration() => RewiredControllerManager.fGetUiHoldDuration(m_eHoldDuration);
    }
}
