using System;

namespace WelroRix.Unity
{
    /// <summary>An initializer of its own kind, whose end others can wait for.</summary>
    public abstract class OrderedInitializer<T> : OrderedInitializer where T : OrderedInitializer<T>
    {
        private static Action s_onInitialized;

        public static bool bInitialized { get; private set; }

        /// <summary>Calls the listener at once when already initialized, else when initialized.</summary>
        public static void AddInitializedListener(Action _listener)
        {
            if (bInitialized)
            {
                _listener();
                return;
            }
            s_onInitialized += _listener;
        }

        protected override void OnInitialized()
        {
            bInitialized = true;

            Action onInitialized = s_onInitialized;
            s_onInitialized = null;
            onInitialized?.Invoke();
        }

        private void OnDestroy()
        {
            bInitialized = false;
        }
    }
}
