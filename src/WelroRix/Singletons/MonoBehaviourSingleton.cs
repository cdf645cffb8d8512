/*
 * Each subclass type gets its own static Instance, set in Awake (replacing any earlier one) and
 * cleared in OnDestroy only if still this object.
 */
using System;
using UnityEngine;

namespace WelroRix.Singletons
{
    public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
    {
        private static Action s_onInstanceCreated;

        public static T Instance { get; private set; }

        /// <summary>Calls the listener at once when an instance exists, else when one is created.</summary>
        public static void AddInstanceCreatedListener(Action _listener)
        {
            if (Instance != null)
            {
                _listener();
                return;
            }
            s_onInstanceCreated += _listener;
        }

        protected virtual void Awake()
        {
            Instance = (T)this;

            Action onInstanceCreated = s_onInstanceCreated;
            // Cleared first so queued listeners run once; any added during the call see Instance
            // set and run at once.
            s_onInstanceCreated = null;
            onInstanceCreated?.Invoke();
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
