/*
 * An asset tying an input action id to hint text and hold settings. Casting it to int gives the
 * action id, and the text comes from its CustomLocalizedString. Casting a null reference throws
 * NullReferenceException.
 */
using ELLEDEX.Loca;
using Rewired;
using UnityEngine;

namespace ELLEDEX.InputUtils
{
    public class UIInputHintDataSO : ScriptableObject
    {
        [SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iAction = 0;
        [SerializeField] private CustomLocalizedString m_text = null;
        [SerializeField] private UIHoldInputData m_holdInputData = null;

        public UIHoldInputData HoldInputData => m_holdInputData;

        public static explicit operator int(UIInputHintDataSO _inputHintData) => _inputHintData.m_iAction;

        public string strGetLocalizedText() => m_text.strGetLocalizedText();
    }
}
