/*
 * Wraps a serialized LocalizedString so that one with no table or entry set gives an empty string
 * instead of being looked up.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace ELLEDEX.Loca
{
    [Serializable]
    public class CustomLocalizedString
    {
        [SerializeField] private LocalizedString m_localizedString = new LocalizedString();

        public string strGetLocalizedText() => m_localizedString.IsEmpty ? string.Empty : m_localizedString.GetLocalizedString();
    }
}
