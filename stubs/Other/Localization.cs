// Stand-in for Unity's Localization package: string tables per locale that the host fills, the selected
// locale, and LocalizedString, which tells its subscribers its text now and whenever the locale changes.
using System;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private string m_strTable;
        [SerializeField] private string m_strEntry;

        private Action<string> m_onStringChanged;

        public LocalizedString()
        {
        }

        public LocalizedString(string _strTable, string _strEntry)
        {
            m_strTable = _strTable;
            m_strEntry = _strEntry;
        }

        public bool IsEmpty => string.IsNullOrEmpty(m_strTable) || string.IsNullOrEmpty(m_strEntry);

        public event Action<string> StringChanged
        {
            add
            {
                m_onStringChanged += value;
                LocalizationSettings.s_onLocaleChanged += OnLocaleChanged;
                value(GetLocalizedString());
            }
            remove
            {
                m_onStringChanged -= value;
                LocalizationSettings.s_onLocaleChanged -= OnLocaleChanged;
            }
        }

        public string GetLocalizedString() => LocalizationSettings.strGetString(m_strTable, m_strEntry);

        private void OnLocaleChanged() => m_onStringChanged?.Invoke(GetLocalizedString());
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static readonly Dictionary<(string, string, string), string> s_dictStrings = new Dictionary<(string, string, string), string>();
        /// <summary>
        /// The locale starts as "en" here and changes only when set; Unity's package picks its
        /// startup locale through the project's locale selectors.
        /// </summary>
        private static string s_strSelectedLocale = "en";

        internal static Action s_onLocaleChanged;

        public static string SelectedLocale
        {
            get => s_strSelectedLocale;
            set
            {
                s_strSelectedLocale = value;
                s_onLocaleChanged?.Invoke();
            }
        }

        /// <summary>Fills a string table entry for a locale, as the project's tables hold it.</summary>
        public static void AddString(string _strLocale, string _strTable, string _strEntry, string _strValue) =>
            s_dictStrings[(_strLocale, _strTable, _strEntry)] = _strValue;

        internal static string strGetString(string _strTable, string _strEntry) =>
            s_dictStrings.TryGetValue((s_strSelectedLocale, _strTable, _strEntry), out string strValue) ? strValue : $"No translation found for '{_strEntry}' in {_strTable}";

        internal static void Reset()
        {
            s_dictStrings.Clear();
            s_strSelectedLocale = "en";
        }
    }
}
