using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ELLEDEX.Example;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.Platforms;
using ELLEDEX.SceneManagement;
using TMPro;
using UnityEngine;
using Xunit;
using Actions = RewiredConsts.Actions;

namespace ELLEDEX.UI.Core.Tests
{
	public class BugReportTests : SceneTest
	{
		[Fact]
		public void ToggleAction_ShowsAndHides_PausingAndUnlockingMeanwhile()
		{
			ExampleScene scene = StartScene();
			Canvas buildInfoCanvas = scene.buildInfo.GetComponent<Canvas>();
			Assert.False(buildInfoCanvas.enabled);
			Assert.Equal(PlatformInfoProvider.Active.strGetPlatformInfo(), scene.buildInfo.GetComponentInChildren<TextMeshProUGUI>().text);
			scene.playerMousePointer.SetLockState(PlayerMouseLockState.ScreenCenter);
			bool? bVisualState = null;
			IngameBugReportUI.OnVisualStateChanged += _bVisible => bVisualState = _bVisible;

			Tap(Actions.ToggleBugReport);
			Assert.True(scene.bugReport.bVisible);
			Assert.True(buildInfoCanvas.enabled);
			Assert.True(bVisualState);
			Assert.True(GameStateManager.bGamePaused);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(PlayerMouseLockState.Unlocked, scene.playerMousePointer.eLockState);
			Assert.True(CursorCounterDirectionalMovement.s_bMovementDisabled);
			Assert.Equal(new[] { ControllerMapRuleSet.BUG_REPORT }, scene.controllerManager.liControllerMapRuleSets);
			Assert.True(UnitySceneManager.bSceneLoadingPaused);

			PointerEnter(scene.reportBugButton);
			Assert.Equal(1f, scene.reportBugTooltip.alpha);
			PointerExit(scene.reportBugButton);
			Assert.Equal(0f, scene.reportBugTooltip.alpha);

			Tap(Actions.ToggleBugReport);
			Assert.False(scene.bugReport.bVisible);
			Assert.False(buildInfoCanvas.enabled);
			Assert.False(bVisualState);
			Assert.False(GameStateManager.bGamePaused);
			Assert.Equal(PlayerMouseLockState.ScreenCenter, scene.playerMousePointer.eLockState);
			Assert.False(CursorCounterDirectionalMovement.s_bMovementDisabled);
			Assert.Empty(scene.controllerManager.liControllerMapRuleSets);
			Assert.False(UnitySceneManager.bSceneLoadingPaused);

			GameStateManager.ToggleGamePause();
			Tap(Actions.ToggleBugReport);
			Tap(Actions.ToggleBugReport);
			Assert.True(GameStateManager.bGamePaused);
		}

		private static void WriteFile(string _strPath, DateTime _lastWriteTime = default)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_strPath));
			File.WriteAllText(_strPath, _strPath);
			File.SetLastWriteTime(_strPath, _lastWriteTime == default ? DateTime.Now : _lastWriteTime);
		}

		[Fact]
		public void StartUp_KeepsOnlyTheNewestLogFiles()
		{
			string strData = Application.persistentDataPath;
			for (int i = 0; i < 12; i++)
			{
				WriteFile(Path.Combine(strData, $"log{i}.html"), DateTime.Now.AddMinutes(i));
			}
			for (int i = 0; i < 81; i++)
			{
				WriteFile(Path.Combine(strData, "GenerationData", $"generation{i}.txt"), DateTime.Now.AddMinutes(i));
			}

			StartScene();
			Assert.Equal(Enumerable.Range(3, 9).Select(_i => $"log{_i}.html"),
				Directory.GetFiles(strData, "*.html").Select(Path.GetFileName).OrderBy(_str => int.Parse(_str[3..^5])));
			Assert.Equal(80, Directory.GetFiles(Path.Combine(strData, "GenerationData"), "*.txt").Length);
			Assert.False(File.Exists(Path.Combine(strData, "GenerationData", "generation0.txt")));
		}

		[Fact]
		public void SetLogEnabledState_SilencesAndRestoresLogging()
		{
			ExampleScene scene = StartScene();
			StringWriter output = new StringWriter();
			TextWriter consoleOut = Console.Out;
			Console.SetOut(output);
			try
			{
				scene.bugReport.SetLogEnabledState(false);
				Debug.Log("silenced");
				scene.bugReport.SetLogEnabledState(true);
				Debug.Log("restored");
			}
			finally
			{
				Console.SetOut(consoleOut);
			}
			Assert.Equal("restored" + Environment.NewLine, output.ToString());
		}

		/// <summary>Reports through the report button's shortcut; the zip's entries, after removing what the report made.</summary>
		private static string[] ReportBug(ExampleScene _scene)
		{
			string strDesktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			string strFolder = Path.GetFullPath(strDesktop.Length > 0 ? strDesktop : ".");
			string[] arBefore = Directory.GetDirectories(strFolder, "SpellsSecrets_BugReport_*");
			Canvas canvas = _scene.bugReport.GetComponent<Canvas>();

			Tap(Actions.ReportBug);
			Assert.False(canvas.enabled);
			for (int i = 0; i < 300 && !canvas.enabled; i++)
			{
				Thread.Sleep(10);
				Step();
			}

			string strReport = Assert.Single(Directory.GetDirectories(strFolder, "SpellsSecrets_BugReport_*").Except(arBefore));
			try
			{
				Assert.Equal(Path.GetFileName(strReport) + ".zip", Path.GetFileName(Assert.Single(Directory.GetFileSystemEntries(strReport))));
				Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "Screenshots")));
				using ZipArchive zip = ZipFile.OpenRead(Path.Combine(strReport, Path.GetFileName(strReport) + ".zip"));
				return zip.Entries.Select(_entry => _entry.FullName).Where(_str => !_str.EndsWith('/')).ToArray();
			}
			finally
			{
				Directory.Delete(strReport, true);
			}
		}

		[Fact]
		public void ReportBug_ZipsScreenshotLogsAndSaveData_WithoutSaveDataWhenThereIsNone()
		{
			string strData = Application.persistentDataPath;
			string strSaveData = Path.Combine(strData, "SaveData");
			foreach (string strFile in new[] { "GenerationData/generation.txt", "Player.log", "log.html", "notes.txt" })
			{
				WriteFile(Path.Combine(strData, strFile));
			}
			foreach (string strFile in new[] { "game.settings", "Characters/hero.json", "Progression/progress.json" })
			{
				WriteFile(Path.Combine(strSaveData, strFile));
			}
			ExampleScene scene = StartScene();
			Tap(Actions.ToggleBugReport);

			string[] arEntries = ReportBug(scene);
			Assert.Matches(@"^Screenshots/Screenshot_[\d-]+\.png$", Assert.Single(arEntries, _str => _str.StartsWith("Screenshots/")));
			Assert.Equal(new[] { "Characters/hero.json", "GenerationData/generation.txt", "Player.log", "Progression/progress.json", "game.settings", "log.html" },
				arEntries.Where(_str => !_str.StartsWith("Screenshots/")).OrderBy(_str => _str, StringComparer.Ordinal));

			Directory.Delete(strSaveData, true);
			arEntries = ReportBug(scene);
			Assert.Equal(new[] { "GenerationData/generation.txt", "Player.log", "log.html" },
				arEntries.Where(_str => !_str.StartsWith("Screenshots/")).OrderBy(_str => _str, StringComparer.Ordinal));
		}
	}
}
