/*
 * Provides an in-game bug report screen toggled by a Rewired action. Showing it pauses scene
 * loading, freezes cursor counter movement, pushes the bug-report controller map rule set, unlocks
 * the mouse and pauses the game, caching the prior pause and lock state so hiding can restore
 * them. ReportBug raises OnReportBug, then takes a screenshot with the canvas hidden, minimizes
 * the game window and opens the report form. It then zips screenshots, generation data, logs and
 * save data on the desktop, selects the zip in Explorer and deletes the staging files.
 * OrderedStart trims old log files once at startup.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using WelroRix.Unity;
using WelroRix.Singletons;
using ELLEDEX.InputUtils;
using ELLEDEX.GameState;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.SceneManagement;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.UI.Core
{
	public class IngameBugReportUI : UIScreenBase, IOrderedInitializable
	{
		[SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
		private int m_iToggleUIAction = default;
		[SerializeField] private UIButton m_reportBugButton = default;
		[SerializeField] private CanvasGroup m_canvasGroupTooltip = default;

		private string strDesktopPath => Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		private const string c_strReportWebsite = "https://forms.example/bug-report";
		private const string c_strScreenshotFolder = "Screenshots";
		private const int c_iRuntimeLogsLimit = 9;
		private const int c_iGenerationLogLimit = 80;

		public static event Action OnReportBug;
		public static event Action<bool> OnVisualStateChanged;

		/// <summary>
		/// True when the game was already paused at Show, so Hide leaves that pause in place.
		/// </summary>
		private bool bWasPausedBefore = false;
		private PlayerMouseLockState m_ePlayerMouseLockStateCache;

		private Rewired.Player m_player = default;

		public void OrderedAwake(OrderedInitializer.InitializationCallback _finishedCallback)
		{
			// Rewired player 0 is fetched once here; Update does nothing until it is set.
			if(m_player == null) m_player = ReInput.players.GetPlayer(0);

			m_canvasGroupTooltip.alpha = 0;
			m_reportBugButton.OnPointerEntered += OnPointerEnteredBugReportBtn;
			m_reportBugButton.OnPointerExited += OnPointerExitedBugReportBtn;

			_finishedCallback?.Invoke();
		}

		public void OrderedStart(OrderedInitializer.InitializationCallback _finishedCallback)
		{
			LimitLogFiles();
			_finishedCallback?.Invoke();
		}

		protected override void Update()
		{
			if (m_player == null)
				return;

			if (!m_player.GetButtonDown(m_iToggleUIAction))
				return;

			if (!bVisible)
				Show();
			else
				Hide();
		}

		private void OnPointerEnteredBugReportBtn() => m_canvasGroupTooltip.alpha = 1;

		private void OnPointerExitedBugReportBtn() => m_canvasGroupTooltip.alpha = 0;

		protected override void OnShowInternal()
		{
			SceneManagement.UnitySceneManager.PauseSceneLoading();
			CursorCounterDirectionalMovement.s_bMovementDisabled = true;
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.BUG_REPORT);
			// The pause state and mouse lock are read before this screen changes them, so
			// OnHideInternal can restore them.
			bWasPausedBefore = GameStateManager.bGamePaused;
			m_ePlayerMouseLockStateCache = PlayerMousePointer.Instance.eLockState;
			PlayerMousePointer.Instance.SetLockState(PlayerMouseLockState.Unlocked);

			if(!bWasPausedBefore)
				GameStateManager.ToggleGamePause();

			OnVisualStateChanged?.Invoke(true);
		}

		protected override void OnHideInternal()
		{
			OnPointerExitedBugReportBtn();
			CursorCounterDirectionalMovement.s_bMovementDisabled = false;
			MonoBehaviourSingleton<RewiredControllerManager>.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.BUG_REPORT);
			PlayerMousePointer.Instance.SetLockState(m_ePlayerMouseLockStateCache);

			if(!bWasPausedBefore)
                GameStateManager.ToggleGamePause();

			UnitySceneManager.UnpauseSceneLoading();
			OnVisualStateChanged?.Invoke(false);
		}

		public async void ReportBug()
		{
			Debug.Log("The player pressed the report bug button!");

			// Colons in the time stamp become dashes so it can be used in folder and file names.
			// The same stamp names the screenshot, the staging folders and the zip.
			string strTime = DateTime.Now.ToString("yyyy:MM:dd:H:m:ss").Replace(':', '-');

			// If a listener of OnReportBug throws, the exception is logged and the finally block
			// still builds the report.
			try
			{
				Debug.Log("ON REPORT BUG");
				OnReportBug?.Invoke();
			}
			catch (Exception _e)
			{
				Debug.LogException(_e);
			}
			finally
			{
				// The order matters. The screenshot is taken before the window is minimized, and
				// CleanUp runs last because it deletes the staging folder and screenshots the zip
				// was built from.
				await TakeScreenshot(strTime);
				// nCmdShow 2 is the Win32 SW_SHOWMINIMIZED command, so the game window is
				// minimized before the form and Explorer open.
				ShowWindow(GetActiveWindow(), 2);
				OpenAsanaForm();
				SelectZipFileInExplorer(CreateZipFile(strTime));
				CleanUp();
			}
		}

		private async Task TakeScreenshot(string _strTime)
		{
			// The canvas and button are disabled so the bug report UI does not appear in the
			// screenshot.
			SetCanvasActiveState(false);
			string strFileName = Directory.CreateDirectory(Application.persistentDataPath + $"/{c_strScreenshotFolder}").FullName + $"/Screenshot_{_strTime}.png";
			await CaptureScreenshot(strFileName);
			SetCanvasActiveState(true);
		}

		private void SetCanvasActiveState(bool _bEnable)
		{
			m_canvas.enabled = _bEnable;
			m_reportBugButton.enabled = _bEnable;
		}

		private async Task CaptureScreenshot(string _strPath)
		{
			ScreenCapture.CaptureScreenshot(_strPath);
			// Unity completes the capture after the call returns. The one-second wait keeps the UI
			// hidden until the capture is taken and gives the file time to be written before it is
			// copied.
			await Task.Delay(1000);
		}

		private void OpenAsanaForm() => Application.OpenURL(c_strReportWebsite);

		private string CreateZipFile(string _strTime)
		{
			// Two folders share this name. The outer one on the desktop receives the zip; the
			// inner one is the staging folder that gets compressed and is later deleted by
			// CleanUp.
			string strSaveFolder = Path.Join(strDesktopPath, $"SpellsSecrets_BugReport_{_strTime}");
			string strZipFolderForCompression = Path.Join(strSaveFolder, $"SpellsSecrets_BugReport_{_strTime}");
			m_strCleanUpPath = strZipFolderForCompression;

			// Create folders
			_ = Directory.CreateDirectory(strSaveFolder);
			_ = Directory.CreateDirectory(strZipFolderForCompression);

			// Copy Screenshots
			string strOriginScreenshotsFolder = Path.Combine(Application.persistentDataPath, c_strScreenshotFolder);
			string strDestinationScreenshotsFolder = Path.Combine(strZipFolderForCompression, c_strScreenshotFolder);
			DeepCopy(strOriginScreenshotsFolder, strDestinationScreenshotsFolder, true, true, "*.*");

			// Copy GenerationData folder
			string strOriginGenerationDataFolder = Path.Combine(Application.persistentDataPath, "GenerationData");
			string strDestinationGenerationDataFolder = Path.Combine(strZipFolderForCompression, "GenerationData");
			DeepCopy(strOriginGenerationDataFolder, strDestinationGenerationDataFolder, true, true, "*.*");

			// Copy log files
			string strOriginLogFilesFolder = Application.persistentDataPath;
			string strDestinationLogFilesFolder = strZipFolderForCompression;
			DeepCopy(strOriginLogFilesFolder, strDestinationLogFilesFolder, false, true, "*.log");
			DeepCopy(strOriginLogFilesFolder, strDestinationLogFilesFolder, false, true, "*.html");

			// Copy save data folder
			string strSaveFileRootFolder = SaveLoadManager.strGetSaveFileRootFolder();
			// Save data is skipped when SaveLoadManager reports no root folder.
			if (!string.IsNullOrEmpty(strSaveFileRootFolder))
			{
				// Save location file
				DeepCopy(strSaveFileRootFolder, strZipFolderForCompression, false, true, "*.settings");

				// Character data
				string strOriginCharactersFolder = Path.Combine(strSaveFileRootFolder, "Characters");
				string strDestinationCharactersFolder = Path.Combine(strZipFolderForCompression, "Characters");
				DeepCopy(strOriginCharactersFolder, strDestinationCharactersFolder, true, true, "*.*");

				// Progression data
				string strOriginProgressionFolder = Path.Combine(strSaveFileRootFolder, "Progression");
				string strDestinationProgressionFolder = Path.Combine(strZipFolderForCompression, "Progression");
				DeepCopy(strOriginProgressionFolder, strDestinationProgressionFolder, true, true, "*.*");
			}

			// Zip folder
			string strZipFile = $"SpellsSecrets_BugReport_{_strTime}.zip";
			string strZipDestination = Path.Join(strSaveFolder, strZipFile);
			// The zip is written next to the staging folder, not inside it, so the compression
			// does not include its own output.
			ZipFile.CreateFromDirectory(strZipFolderForCompression, strZipDestination);

			return strZipDestination;
		}

		/// <summary>
		/// Creates the destination, optionally mirrors the source's subfolders, then copies
		/// matching files with overwrite. Each destination path is the source path with the source
		/// folder text replaced by the destination folder, so source/x/f.png goes to dest/x/f.png.
		/// Subfolders are created first so File.Copy has a target folder.
		/// </summary>
		private void DeepCopy(string _strSourcePath, string _strDestPath, bool _bCopyDirectories = true, bool _bCopyFiles = true, string _strFileSearchPattern = "*.*")
		{
			//Now Create all of the directories
			_ = Directory.CreateDirectory(_strDestPath);

			if (_bCopyDirectories)
            {
                foreach (string strDirPath in Directory.GetDirectories(_strSourcePath, "*", SearchOption.AllDirectories))
                {
                    _ = Directory.CreateDirectory(strDirPath.Replace(_strSourcePath, _strDestPath));
                }
            }			

			//Copy all the files & Replaces any files with the same name
			if (_bCopyFiles)
			{
				foreach (string strNewPath in Directory.GetFiles(_strSourcePath, _strFileSearchPattern, SearchOption.AllDirectories))
				{
					File.Copy(strNewPath, strNewPath.Replace(_strSourcePath, _strDestPath), true);
				}
			}
		}

		private static void SelectZipFileInExplorer(string zipFile)
		{
			// The Explorer /select switch opens a window with the zip highlighted. The started
			// process's handle is then passed to ShowWindow with 9, the Win32 SW_RESTORE command.
			using var process = System.Diagnostics.Process.Start("explorer.exe", $"/select, \"{zipFile}\"");
			ShowWindow(process.Handle, 9);
		}

		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr windowHandle, int nCmdShow);

		[DllImport("user32.dll")]
		private static extern IntPtr GetActiveWindow();

		public void OnMinimizeButtonClick()
		{
			ShowWindow(GetActiveWindow(), 2);
		}

		/// <summary>
		/// Staging folder set by CreateZipFile. It is cleared after deletion so a later CleanUp
		/// does not retry it.
		/// </summary>
		private string m_strCleanUpPath = string.Empty;
		private void CleanUp()
		{
			if(!string.IsNullOrEmpty(m_strCleanUpPath))
            {
				DeleteDirectory(m_strCleanUpPath);
				m_strCleanUpPath = string.Empty;
			}

			// The persistent screenshot folder is deleted as well, so screenshots copied into one
			// report are not copied into the next.
			DeleteDirectory(Path.Join(Application.persistentDataPath, c_strScreenshotFolder));
		}

		private void DeleteDirectory(string _strPath)
        {
			if(Directory.Exists(_strPath))
				Directory.Delete(_strPath, true);
		}

		/// <summary>
		/// Keeps the 9 newest html logs in the persistent data path and the 80 newest txt files in
		/// GenerationData.
		/// </summary>
		private void LimitLogFiles()
		{
			DeleteOldestFilesInPathOfExtensionAboveCount(Application.persistentDataPath, "*.html", c_iRuntimeLogsLimit);
			DeleteOldestFilesInPathOfExtensionAboveCount(Path.Combine(Application.persistentDataPath, "GenerationData"), "*.txt", c_iGenerationLogLimit);
		}

		/// <summary>
		/// Deletes the oldest files till the count is matched
		/// </summary>
		private void DeleteOldestFilesInPathOfExtensionAboveCount(string _strPath, string _strExtension, int _iDeleteAboveCount)
		{
			if (!Directory.Exists(_strPath)) return;

			if (Directory.GetFiles(_strPath, _strExtension).Length <= _iDeleteAboveCount) return;

			DirectoryInfo dir = new DirectoryInfo(_strPath);

			// Files are sorted newest first by last write time, and every file after the first
			// _iDeleteAboveCount is deleted. With 12 html files and a limit of 9, the 3 oldest are
			// deleted.
			foreach (FileInfo file in dir.GetFiles(_strExtension).OrderByDescending(x => x.LastWriteTime).Skip(_iDeleteAboveCount))
				file.Delete();
		}

		public void SetLogEnabledState(bool _bEnable) => Debug.unityLogger.logEnabled = _bEnable;
    }
}
