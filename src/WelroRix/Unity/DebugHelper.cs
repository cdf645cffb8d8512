/*
 * Writes a Unity log line tagged with the prefix's name, as in "[UI] text".
 */
using UnityEngine;

namespace WelroRix.Unity
{
    public static class DebugHelper
    {
        public static void Log(string _strMessage, LogPrefix _ePrefix)
        {
            Debug.Log($"[{_ePrefix}] {_strMessage}");
        }
    }
}
