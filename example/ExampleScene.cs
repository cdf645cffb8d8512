/*
 * Builds the UI's objects in code and hands back the key components. Build makes a camera and an
 * EventSystem, then runs five Build* steps in a fixed order, persistent managers first and the
 * loading screen last. Each step makes its root with CreateRoot and hangs children under it with
 * Create, CreateText and CreateButton. It then wires private serialized fields by name through
 * Engine.SetField and activates the root as its last call. The public fields are filled along the
 * way so a caller such as Program can reach the screens, buttons and managers; on an instance not
 * made through Build they stay null.
 */
using System;
using ELLEDEX.Audio;
using ELLEDEX.InputUtils;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.Platforms;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Core.BuildInfoDisplay;
using ELLEDEX.UI.Core.CustomControls;
using Rewired.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RewiredActions = RewiredConsts.Actions;

namespace ELLEDEX.Example
{
    /// <summary>
    /// The game's scene, built in code as the scene file holds it: what Unity would load. Each part is made
    /// inactive, its serialized fields are set, then it is activated, so Awake sees them set.
    /// </summary>
    public class ExampleScene
    {
        /// <summary>
        /// Filled by the Build* steps with the very components they add to the scene, so a caller
        /// can drive or inspect them after Build returns.
        /// </summary>
        public RewiredControllerManager controllerManager;
        public PlayerMouse playerMouse;
        public UIManager uiManager;
        public PlayerMousePointer playerMousePointer;
        public IngameBugReportUI bugReport;
        public UIButton reportBugButton;
        public CanvasGroup reportBugTooltip;
        public BuildInfoDisplay buildInfo;
        public HowToPlayScreen howToPlay;
        public UIButton continueButton;
        /// <summary>
        /// The same array object is handed to HowToPlayScreen as m_arGraphics in
        /// BuildHowToPlayCanvas, so its three entries are exactly the sprites that screen holds.
        /// </summary>
        public Sprite[] howToPlaySprites;
        public LoadingScreenUI loadingScreen;

        /// <summary>
        /// Each Build* step activates its root before returning, so when a later step runs, the
        /// components under earlier roots have already had Awake; reordering the steps changes
        /// which objects exist when another's Awake runs.
        /// </summary>
        public static ExampleScene Build()
        {
            ExampleScene scene = new ExampleScene();

            // The camera and EventSystem are made active and outside any root, so they exist
            // before any UI component wakes.
            GameObject goCamera = new GameObject("Main Camera", typeof(Camera));
            // The MainCamera tag is what Camera.main looks for.
            goCamera.tag = "MainCamera";
            // No reference to the EventSystem is kept; nothing here reads it back.
            _ = new GameObject("EventSystem", typeof(EventSystem));

            scene.BuildPersistentManagers();
            scene.BuildPlayerMouseCanvas();
            scene.BuildBugReportCanvas();
            scene.BuildHowToPlayCanvas();
            scene.BuildLoadingScreenCanvas();
            return scene;
        }

        private void BuildPersistentManagers()
        {
            // A plain root: no Canvas, so its RectTransform keeps its default size; it holds the
            // input manager, the UIManager and their initializer.
            GameObject goRoot = CreateRoot("PersistentManagers", false);

            // Rumble presets as left motor, right motor and seconds: holding input runs both
            // motors at 0.2 for 2 s, a press at 0.6 for 0.15 s, and hovering runs the left motor
            // at 0.1 and the right at 0.3 for 0.05 s.
            RumbleConstants rumbleConstants = ScriptableObject.CreateInstance<RumbleConstants>();
            Engine.SetField(rumbleConstants, "m_onHoldInputRumble", Rumble(0.2f, 0.2f, 2f));
            Engine.SetField(rumbleConstants, "m_onButtonPressRumble", Rumble(0.6f, 0.6f, 0.15f));
            Engine.SetField(rumbleConstants, "m_onHoverRumble", Rumble(0.1f, 0.3f, 0.05f));

            GameObject goInput = Create("RewiredControllerManager", goRoot.transform);
            // PlayerMouse is added before the manager on the same GameObject, so it already exists
            // when it is stored in m_playerMouse; its two axes follow the UIHorizontal and
            // UIVertical actions.
            playerMouse = goInput.AddComponent<PlayerMouse>();
            playerMouse.xAxisActionId = RewiredActions.UIHorizontal;
            playerMouse.yAxisActionId = RewiredActions.UIVertical;
            controllerManager = goInput.AddComponent<RewiredControllerManager>();
            Engine.SetField(controllerManager, "m_playerMouse", playerMouse);
            Engine.SetField(controllerManager, "m_iUISubmitInput", RewiredActions.UISubmit);
            Engine.SetField(controllerManager, "m_iUICancelInput", RewiredActions.UICancel);
            Engine.SetField(controllerManager, "m_rumbleConstants", rumbleConstants);

            // Every sound slot gets its own AudioClipData holding a clip named after the slot,
            // with the default volume of 1.
            CoreUIAudioConstants audioConstants = ScriptableObject.CreateInstance<CoreUIAudioConstants>();
            // These strings are field names of CoreUIAudioConstants, used both to name each clip
            // and as the SetField target, so renaming a field there means renaming it here.
            foreach (string strField in new[] { "m_sfxButtonHover", "m_sfxButtonPress", "m_sfxLoopButtonHold", "m_sfxMenuBack", "m_sfxMenuSwitchPage",
                "m_sfxDragDropStart", "m_sfxDragDropFinish", "m_sfxDragDropCancel", "m_sfxControlMapperIgnoreInput" })
            {
                AudioClipData clipData = ScriptableObject.CreateInstance<AudioClipData>();
                Engine.SetField(clipData, "m_clip", new AudioClip(strField, 0.3f));
                Engine.SetField(audioConstants, strField, clipData);
            }

            // Aspect ratios of about 4:3, 16:10 and 16:9, in rising order, each paired with a
            // match value: 0.25, 0.5 and 1.
            AspectRatioMatchSettings_SO aspectRatioSettings = ScriptableObject.CreateInstance<AspectRatioMatchSettings_SO>();
            Engine.SetField(aspectRatioSettings, "m_arData", new[]
            {
                new AspectRatioWidthHeightMatchPair { m_fAspectRatio = 1.33f, m_fMatch = 0.25f },
                new AspectRatioWidthHeightMatchPair { m_fAspectRatio = 1.6f, m_fMatch = 0.5f },
                new AspectRatioWidthHeightMatchPair { m_fAspectRatio = 1.77f, m_fMatch = 1f }
            });

            uiManager = Create("UIManager", goRoot.transform).AddComponent<UIManager>();
            // UIConstants is a fresh instance carrying only its own field defaults.
            Engine.SetField(uiManager, "m_uiConstants", ScriptableObject.CreateInstance<UIConstants>());
            Engine.SetField(uiManager, "m_coreUiAudioConstants", audioConstants);
            Engine.SetField(uiManager, "m_aspecRatioMatchSettings", aspectRatioSettings);

            // Only uiManager is listed for ordered initialization; Program hangs howToPlay.Show on
            // this initializer type's initialized event.
            PersistentManagersInitializer initializer = goRoot.AddComponent<PersistentManagersInitializer>();
            Engine.SetField(initializer, "m_liInitializables", new System.Collections.Generic.List<MonoBehaviour> { uiManager });

            // Activation comes after every field is set, so Awake on the input manager, the
            // UIManager and the initializer finds them filled.
            goRoot.SetActive(true);
        }

        private void BuildPlayerMouseCanvas()
        {
            // A canvas root sized to the screen, whose Canvas becomes the pointer's m_canvas.
            GameObject goCanvas = CreateRoot("PlayerMouseCanvas", true);

            GameObject goPointer = Create("PlayerMousePointer", goCanvas.transform);
            // Two Image children that the pointer gets as its default and over-selectable visuals.
            GameObject goDefaultVisual = Create("DefaultVisual", goPointer.transform, typeof(Image));
            GameObject goOverSelectableVisual = Create("OverSelectableVisual", goPointer.transform, typeof(Image));
            playerMousePointer = goPointer.AddComponent<PlayerMousePointer>();
            Engine.SetField(playerMousePointer, "m_canvas", goCanvas.GetComponent<Canvas>());
            Engine.SetField(playerMousePointer, "m_canvasGroup", goPointer.AddComponent<CanvasGroup>());
            // Create gives every object a RectTransform, so the transform passed as m_rtThis is
            // one.
            Engine.SetField(playerMousePointer, "m_rtThis", goPointer.transform);
            Engine.SetField(playerMousePointer, "m_goDefaultVisual", goDefaultVisual);
            Engine.SetField(playerMousePointer, "m_goOverSelectableVisual", goOverSelectableVisual);
            Engine.SetField(playerMousePointer, "m_animator", goPointer.AddComponent<Animator>());

            goCanvas.SetActive(true);
        }

        private void BuildBugReportCanvas()
        {
            // CanvasGroup and GraphicRaycaster are added here because SetScreenFields reads both,
            // with the Canvas, from this GameObject.
            GameObject goCanvas = CreateRoot("BugReport", true, typeof(CanvasGroup), typeof(GraphicRaycaster));

            // The button's shortcut action is ReportBug; the screen's own toggle action, set
            // below, is ToggleBugReport.
            reportBugButton = CreateButton("ReportBugButton", goCanvas.transform, "Report bug", RewiredActions.ReportBug);
            // Program treats anything under a CanvasGroup with alpha 0 as hidden, so this group's
            // alpha alone decides whether the tooltip text is listed.
            GameObject goTooltip = Create("Tooltip", goCanvas.transform, typeof(CanvasGroup));
            reportBugTooltip = goTooltip.GetComponent<CanvasGroup>();
            CreateText("TooltipText", goTooltip.transform, "Takes a screenshot and opens the bug report form");

            bugReport = goCanvas.AddComponent<IngameBugReportUI>();
            // false: this screen is not set to hide on cancel, unlike the how-to-play screen.
            SetScreenFields(bugReport, false);
            Engine.SetField(bugReport, "m_iToggleUIAction", RewiredActions.ToggleBugReport);
            Engine.SetField(bugReport, "m_reportBugButton", reportBugButton);
            Engine.SetField(bugReport, "m_canvasGroupTooltip", reportBugTooltip);
            // Clicking the button calls ReportBug on the screen; the listener is added while the
            // root is still inactive.
            reportBugButton.onClick.AddListener(bugReport.ReportBug);

            // bugReport goes through PlatformSceneInitializer, not the persistent managers'
            // initializer.
            PlatformSceneInitializer initializer = goCanvas.AddComponent<PlatformSceneInitializer>();
            Engine.SetField(initializer, "m_liInitializables", new System.Collections.Generic.List<MonoBehaviour> { bugReport });

            // Build info gets a separate canvas root with no CanvasGroup or raycaster; its text
            // starts empty, and Program leaves empty texts out of its description.
            GameObject goBuildInfo = CreateRoot("BuildInfo", true);
            buildInfo = goBuildInfo.AddComponent<BuildInfoDisplay>();
            Engine.SetField(buildInfo, "m_canvas", goBuildInfo.GetComponent<Canvas>());
            Engine.SetField(buildInfo, "m_txtBuildInfo", CreateText("BuildInfoText", goBuildInfo.transform, ""));

            // Both roots are activated only after every field on both is set.
            goCanvas.SetActive(true);
            goBuildInfo.SetActive(true);
        }

        private void BuildHowToPlayCanvas()
        {
            // Same root setup as the bug report canvas, since this screen also goes through
            // SetScreenFields.
            GameObject goCanvas = CreateRoot("HowToPlay", true, typeof(CanvasGroup), typeof(GraphicRaycaster));

            Image image = Create("Image", goCanvas.transform, typeof(Image)).GetComponent<Image>();
            TextMeshProUGUI txtPages = CreateText("Pages", goCanvas.transform, "");
            // Continue takes UISubmit as its shortcut, the same action the controller manager is
            // given for submit.
            continueButton = CreateButton("ContinueButton", goCanvas.transform, "Continue", RewiredActions.UISubmit);

            howToPlay = goCanvas.AddComponent<HowToPlayScreen>();
            // true: this screen is set to hide on cancel.
            SetScreenFields(howToPlay, true);
            Engine.SetField(howToPlay, "m_image", image);
            Engine.SetField(howToPlay, "m_txtPages", txtPages);
            howToPlaySprites = new[] { new Sprite(), new Sprite(), new Sprite() };
            Engine.SetField(howToPlay, "m_arGraphics", howToPlaySprites);
            // Clicking Continue calls the screen's OnContinueButtonClicked.
            continueButton.onClick.AddListener(howToPlay.OnContinueButtonClicked);

            goCanvas.SetActive(true);
        }

        private void BuildLoadingScreenCanvas()
        {
            // The root's CanvasGroup becomes LoadingScreenUI's m_canvasGroup; no GraphicRaycaster
            // is added, as this screen does not go through SetScreenFields.
            GameObject goCanvas = CreateRoot("LoadingScreen", true, typeof(CanvasGroup));

            GameObject goRegularScreen = Create("RegularScreen", goCanvas.transform, typeof(Image));
            GameObject goBlackTransition = Create("BlackTransition", goCanvas.transform, typeof(Image));
            // The hint's CanvasGroup is passed as m_canvasGroupBugReportHint, so its alpha alone
            // decides whether Program lists the hint text.
            GameObject goBugReportHint = Create("BugReportHint", goCanvas.transform, typeof(CanvasGroup));
            CreateText("BugReportHintText", goBugReportHint.transform, "Press F8 to report a bug");
            TextMeshProUGUI txtLoading = CreateText("LoadingText", goCanvas.transform, "Loading...");

            loadingScreen = goCanvas.AddComponent<LoadingScreenUI>();
            // LoadingScreenConstants is a fresh instance with its field defaults.
            Engine.SetField(loadingScreen, "m_constants", ScriptableObject.CreateInstance<LoadingScreenConstants>());
            Engine.SetField(loadingScreen, "m_canvasGroup", goCanvas.GetComponent<CanvasGroup>());
            Engine.SetField(loadingScreen, "m_goRegularScreen", goRegularScreen);
            Engine.SetField(loadingScreen, "m_goBlackTransition", goBlackTransition);
            Engine.SetField(loadingScreen, "m_canvasGroupBugReportHint", goBugReportHint.GetComponent<CanvasGroup>());
            Engine.SetField(loadingScreen, "m_loadingScreenText", txtLoading);
            // The Animation component goes on the loading text's own GameObject.
            Engine.SetField(loadingScreen, "m_loadingScreenTextAnim", txtLoading.gameObject.AddComponent<Animation>());

            goCanvas.SetActive(true);
        }

        /// <summary>
        /// Reads Canvas, GraphicRaycaster and CanvasGroup from the screen's own GameObject;
        /// GetComponent gives null for any that is missing and that null is what gets set, so the
        /// root must be made with all three.
        /// </summary>
        private static void SetScreenFields(UIScreenBase _screen, bool _bHideOnCancel)
        {
            Engine.SetField(_screen, "m_canvas", _screen.GetComponent<Canvas>());
            Engine.SetField(_screen, "m_graphicRaycaster", _screen.GetComponent<GraphicRaycaster>());
            Engine.SetField(_screen, "m_canvasGroup", _screen.GetComponent<CanvasGroup>());
            Engine.SetField(_screen, "m_bHideOnCancel", _bHideOnCancel);
        }

        /// <summary>
        /// Builds an Image object tagged UI_Selectable with a text child, then adds UIButton and
        /// points it at that child; every button made here has its shortcut action turned on.
        /// </summary>
        private static UIButton CreateButton(string _strName, Transform _parent, string _strText, int _iShortcutAction)
        {
            GameObject goButton = Create(_strName, _parent, typeof(Image));
            goButton.tag = "UI_Selectable";
            // The text child exists before UIButton is added, so m_txtButton can be set at once.
            TextMeshProUGUI txtButton = CreateText("Text", goButton.transform, _strText);
            UIButton button = goButton.AddComponent<UIButton>();
            Engine.SetField(button, "m_bHasShortcutAction", true);
            Engine.SetField(button, "m_iShortcutAction", _iShortcutAction);
            Engine.SetField(button, "m_txtButton", txtButton);
            return button;
        }

        private static TextMeshProUGUI CreateText(string _strName, Transform _parent, string _strText)
        {
            // The object carries only its RectTransform and the TextMeshProUGUI.
            TextMeshProUGUI text = Create(_strName, _parent).AddComponent<TextMeshProUGUI>();
            text.text = _strText;
            return text;
        }

        /// <summary>
        /// Left motor level, right motor level and duration; ControllerRumble drives motor 0 with
        /// the left level and motor 1 with the right.
        /// </summary>
        private static RumbleData Rumble(float _fLeftMotor, float _fRightMotor, float _fDuration)
        {
            RumbleData rumbleData = new RumbleData();
            Engine.SetField(rumbleData, "m_fLeftMotor", _fLeftMotor);
            Engine.SetField(rumbleData, "m_fRightMotor", _fRightMotor);
            // The result of the last SetField is returned as the finished RumbleData.
            return Engine.SetField(rumbleData, "m_fDuration", _fDuration);
        }

        /// <summary>An inactive root; a canvas root fills the screen.</summary>
        public static GameObject CreateRoot(string _strName, bool _bCanvas, params Type[] _arComponents)
        {
            GameObject goRoot = new GameObject(_strName, typeof(RectTransform));
            // Deactivated before any component is added, so no Awake runs until the caller's
            // SetActive(true); every Build* step ends with that call.
            goRoot.SetActive(false);
            // Canvas roots take the screen size, read once here from Screen.width and
            // Screen.height.
            if (_bCanvas)
            {
                ((RectTransform)goRoot.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
                // The Canvas goes on before the extra components, so any that need a Canvas find
                // one.
                goRoot.AddComponent<Canvas>();
            }
            // Extra components are added in the order given, for example CanvasGroup then
            // GraphicRaycaster.
            foreach (Type type in _arComponents)
            {
                goRoot.AddComponent(type);
            }
            return goRoot;
        }

        /// <summary>
        /// Children are not deactivated themselves; under an inactive root they stay inactive in
        /// the hierarchy, and their Awake waits, until the root is activated.
        /// </summary>
        public static GameObject Create(string _strName, Transform _parent, params Type[] _arComponents)
        {
            GameObject go = new GameObject(_strName, typeof(RectTransform));
            // The parent is set before components are added, so each component is attached already
            // inside the root's hierarchy.
            go.transform.SetParent(_parent);
            foreach (Type type in _arComponents)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
