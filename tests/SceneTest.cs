using System;
using System.IO;
using System.Linq;
using ELLEDEX.Audio;
using ELLEDEX.Example;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELLEDEX.UI.Core.Tests
{
	/// <summary>Each test starts from an empty world, with a persistent data folder of its own.</summary>
	public abstract class SceneTest : IDisposable
	{
		/// <summary>
		/// One frame at 60 frames per second, about 0.0167 s. Step uses it as the default delta.
		/// </summary>
		protected const float c_fFrame = 1f / 60f;

		protected SceneTest()
		{
			// Engine holds static world state, so it is cleared before each test and again in
			// Dispose. Test parallelization is off for the same reason.
			Engine.Reset();
			// A new GUID in "N" form (32 hex digits, no hyphens) gives each test its own folder,
			// so files written by one test never reach another.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ELLEDEX_Tests_" + Guid.NewGuid().ToString("N"));
			// The GenerationData folder exists before the scene is built.
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "GenerationData"));
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			// The recursive delete removes everything the test wrote below its folder.
			Directory.Delete(Application.persistentDataPath, true);
		}

		protected static Player Player0 => ReInput.players.GetPlayer(0);

		/// <summary>The example's scene, after its first frame (the managers are initialized then).</summary>
		protected static ExampleScene StartScene()
		{
			ExampleScene scene = ExampleScene.Build();
			Step();
			return scene;
		}

		/// <summary>Makes player 0 the UI player: a player mouse dependency, then input from the given controller.</summary>
		protected static void StartUIPlayer(ExampleScene _scene, ControllerType _eController = ControllerType.Keyboard)
		{
			_scene.uiManager.AddPlayerMouseDependency(_scene.uiManager);
			Tap(RewiredConsts.Actions.UIVertical, _eController);
		}

		/// <summary>A component on a new child, set up before it wakes.</summary>
		protected static T Create<T>(Transform _parent, params (string strField, object value)[] _arFields) where T : Component
		{
			GameObject go = ExampleScene.Create(typeof(T).Name, _parent);
			// The object is inactive while the component is added, so its Awake and OnEnable run
			// only at SetActive(true), after the fields are set.
			go.SetActive(false);
			T component = go.AddComponent<T>();
			foreach ((string strField, object value) in _arFields)
			{
				Engine.SetField(component, strField, value);
			}
			go.SetActive(true);
			return component;
		}

		protected static LocalizedString Localized(string _strEntry, string _strEnglish, string _strGerman)
		{
			LocalizationSettings.AddString("en", "UI", _strEntry, _strEnglish);
			LocalizationSettings.AddString("de", "UI", _strEntry, _strGerman);
			return new LocalizedString("UI", _strEntry);
		}

		/// <summary>
		/// Objects without an AudioSource give null and are skipped.
		/// </summary>
		protected static bool bPlaying(AudioClipData _sfx) => Engine.GameObjects
			.Select(_go => _go.GetComponent<AudioSource>())
			.Any(_source => _source != null && _source.isPlaying && _source.clip == _sfx.Clip);

		protected static void PointerEnter(Selectable _selectable) => _selectable.OnPointerEnter(new PointerEventData(EventSystem.current));

		protected static void PointerExit(Selectable _selectable) => _selectable.OnPointerExit(new PointerEventData(EventSystem.current));

		/// <summary>
		/// Each frame advances by the same delta, so 60 steps of c_fFrame make about one second.
		/// </summary>
		protected static void Step(int _iFrames = 1, float _fDeltaTime = c_fFrame)
		{
			for (int i = 0; i < _iFrames; i++)
			{
				Engine.Step(_fDeltaTime);
			}
		}

		/// <summary>Holds the action for one frame, then releases it in the next.</summary>
		protected static void Tap(int _iAction, ControllerType _eController = ControllerType.Keyboard)
		{
			// A tap takes two frames, one held and one released.
			Hold(_iAction, true, _eController);
			Hold(_iAction, false, _eController);
		}

		protected static void Hold(int _iAction, bool _bHeld, ControllerType _eController = ControllerType.Keyboard, int _iFrames = 1)
		{
			Player0.SetButton(_iAction, _bHeld, _eController);
			Step(_iFrames);
		}
	}
}
