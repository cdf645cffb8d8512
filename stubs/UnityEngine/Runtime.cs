// Stand-in for Unity's runtime services: Time, Screen, Input, Application, Debug, ScreenCapture and
// RectTransformUtility. What the player or the device would set, the host sets.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float _fDeltaTime)
        {
            unscaledDeltaTime = _fDeltaTime;
            deltaTime = _fDeltaTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// In this stub, width and height have setters and default to 1920 by 1080, so the host
        /// chooses the size. In Unity both are read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        OSXPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>
        /// This stub always returns true. Unity returns false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "ELLEDEX");
        public static string productName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name;
        public static string version { get; set; } = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3);

        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>Opens nothing: says which address it was asked to open.</summary>
        public static void OpenURL(string _strUrl) => Debug.Log($"Application.OpenURL: {_strUrl}");
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object _message)
        {
            if (unityLogger.logEnabled)
            {
                Console.WriteLine(_message);
            }
        }

        public static void LogException(Exception _exception)
        {
            if (unityLogger.logEnabled)
            {
                Console.Error.WriteLine(_exception);
            }
        }
    }

    public static class ScreenCapture
    {
        // A blank 1x1 PNG stands in for the picture of the screen.
        private static readonly byte[] s_arBlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string _strFilename) => File.WriteAllBytes(_strFilename, s_arBlankPng);
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rect's pivot; overlay canvases only (no camera).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform _rect, Vector2 _v2ScreenPoint, Camera _camera, out Vector2 _v2LocalPoint)
        {
            _v2LocalPoint = _v2ScreenPoint - _rect.v2GetScreenPosition();
            return true;
        }
    }
}
