/*
 * Main wires everything, then loops. A background thread moves standard input lines into a
 * BlockingCollection. Each pass sleeps to the next 1/60 s slot, takes at most one line, sets the
 * held buttons on player 0, steps the engine with the real elapsed time and prints the picture if
 * it differs. Action names are mapped to ids once, by reflection over RewiredConsts.Actions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ELLEDEX;
using Rewired;
using TMPro;
using UnityEngine;
using WelroRix.Unity;

namespace ELLEDEX.Example
{
    /// <summary>
    /// Does what Unity does for the UI: builds the scene, runs 60 frames a second and feeds the devices. Each line of standard
    /// input is one frame and names the actions held in it (RewiredConsts.Actions); after each frame whose picture changed it
    /// prints the enabled canvases and their texts. At the end of input it runs two more seconds, then quits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Target spacing between frames, about 0.0167 s; the delta passed to Engine.Step is the
        /// measured time and can be larger.
        /// </summary>
        private const float c_fFrameTime = 1f / 60f;
        private const float c_fTimeAfterInput = 2f;

        public static void Main()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ELLEDEX_Example");
            // The GenerationData folder exists before the scene is built; CreateDirectory does
            // nothing if it is already there.
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "GenerationData"));

            ExampleScene scene = ExampleScene.Build();
            // The how-to-play screen is shown once the persistent managers' ordered initialization
            // reports that it is done.
            OrderedInitializer<PersistentManagersInitializer>.AddInitializedListener(scene.howToPlay.Show);

            // Every public static field of Actions becomes a name-to-id entry, each value unboxed
            // as int.
            Dictionary<string, int> dictActions = typeof(RewiredConsts.Actions).GetFields(BindingFlags.Public | BindingFlags.Static)
                .ToDictionary(_field => _field.Name, _field => (int)_field.GetValue(null));
            BlockingCollection<string> lines = new BlockingCollection<string>();
            // A background thread, so a pending ReadLine does not keep the process alive;
            // CompleteAdding at end of input lets IsCompleted turn true once the queue is drained.
            new Thread(() =>
            {
                for (string strLine; (strLine = Console.ReadLine()) != null;)
                {
                    lines.Add(strLine);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Stopwatch stopwatch = Stopwatch.StartNew();
            double dLastFrame = 0;
            double dEndTime = double.MaxValue;
            string strLastPicture = null;
            while (stopwatch.Elapsed.TotalSeconds < dEndTime)
            {
                // Waits until one frame time after the last frame: last frame at 1.000 s and now
                // 1.005 s sleeps about 0.0117 s; a late frame gives a negative wait, clamped to 0.
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, dLastFrame + c_fFrameTime - stopwatch.Elapsed.TotalSeconds)));
                double dNow = stopwatch.Elapsed.TotalSeconds;

                // The first frame starts the scene; input comes from the second on.
                bool bInputFrame = Time.frameCount > 0;
                // TryTake does not block, so a frame with no line ready makes no SetButton calls.
                if (bInputFrame && lines.TryTake(out string strLine))
                {
                    string[] arHeld = strLine.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // Unknown names go to standard error with the list of valid names; the known
                    // ones on the line are still applied.
                    foreach (string strUnknown in arHeld.Where(_strName => !dictActions.ContainsKey(_strName)))
                    {
                        Console.Error.WriteLine($"Unknown action '{strUnknown}'; actions: {string.Join(", ", dictActions.Keys)}");
                    }
                    // Every action is set on each line, true if named and false otherwise, so an
                    // empty line releases all buttons.
                    foreach (KeyValuePair<string, int> action in dictActions)
                    {
                        ReInput.players.GetPlayer(0).SetButton(action.Value, arHeld.Contains(action.Key));
                    }
                }
                else if (bInputFrame && lines.IsCompleted && dEndTime == double.MaxValue)
                {
                    dEndTime = dNow + c_fTimeAfterInput;
                }

                Engine.Step((float)(dNow - dLastFrame));
                dLastFrame = dNow;

                string strPicture = strDescribePicture();
                // The first frame always prints, since strLastPicture starts null.
                if (strPicture != strLastPicture)
                {
                    Console.WriteLine($"frame {Time.frameCount}: {strPicture}");
                    strLastPicture = strPicture;
                }
            }
        }

        /// <summary>The enabled, visible canvases and the texts shown on them.</summary>
        private static string strDescribePicture()
        {
            // Canvases come in Engine.GameObjects order; a canvas counts if it is active and
            // enabled and no CanvasGroup on it or above has alpha 0; its texts count if active,
            // visible the same way and non-empty, giving for example [LoadingScreen:
            // "Loading..."].
            IEnumerable<string> canvases = Engine.GameObjects
                .Select(_go => _go.GetComponent<Canvas>())
                .Where(_canvas => _canvas != null && _canvas.isActiveAndEnabled && bVisible(_canvas.transform))
                .Select(_canvas => _canvas.name + ": " + string.Join(", ", _canvas.GetComponentsInChildren<TextMeshProUGUI>(false)
                    .Where(_text => bVisible(_text.transform) && _text.text.Length > 0).Select(_text => $"\"{_text.text}\"")));
            return "[" + string.Join(" | ", canvases) + "]";
        }

        private static bool bVisible(Transform _transform)
        {
            // Walks from the transform up to its root; one CanvasGroup with alpha at or below 0
            // anywhere on the way hides everything under it.
            for (Transform t = _transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
