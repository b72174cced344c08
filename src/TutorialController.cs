/*
 * Drives the tutorial sequence: Begin reads the saved step, defaulting to 1, and broadcasts it
 * through ModuleChanged, and each TutorialModule whose ID matches runs. When a module reports
 * finishing, the handler either saves a resume step and stops, or broadcasts another step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialController : MonoBehaviour {
	/// <summary>
	/// Maps module types to the IDs they take in TutorialModule.Awake; types not listed keep the
	/// moduleID set on the component.
	/// </summary>
	public static readonly Dictionary<Type, int> tutorialIDs = new Dictionary<Type, int> {
		{ typeof(TutorialModuleGreetings), 1 },
		{ typeof(TutorialModuleEquipHero), 2 },
		{ typeof(TutorialGoSkirmish), 3 },
		{ typeof(TutorialWorldResources), 4 },
		{ typeof(TutorialWorldFortress), 5 },
		{ typeof(TutorialWorldFortressInfoUpgrade), 6 },
		{ typeof(TutorialWorldGuild), 7 }
	};

	static TutorialController instance;
	int lastModule = 1;

	public static TutorialController Instance {
		get {
			if(instance == null) instance = FindObjectOfType<TutorialController>();
			return instance;
		}
	}

	public static int LastModule {
		get { return Instance.lastModule; }
	}

	public static event System.Action<int> ModuleChanged;

	public static void Begin() {
		Instance.ThrowModuleChanged(ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL, 1));
	}

	void OnDestroy() {
		TutorialModule.ModuleFinished -= HandleModuleFinished;
	}

	void Start() {
		instance = this;
		TutorialModule.ModuleFinished += HandleModuleFinished;
	}

	/// <summary>
	/// Touch is turned off first and only step 66 turns it back on. For example, finishing 3 saves
	/// 4 without broadcasting, finishing 7 jumps to 42, and finishing 5 broadcasts 6.
	/// </summary>
	void HandleModuleFinished(int id) {
		UICamera.eventHandler.useTouch = false;
		if(id == 3) {
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 4);
			Data.Save();
		} else if(id == 7) {
			ThrowModuleChanged(42);
		} else if(id == 47) {
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 48);
			Data.Save();
		} else if(id == 66) {
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 67);
			UICamera.eventHandler.useTouch = true;
			Data.Save();
		} else if(id == 70) {
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 71);
			Data.Save();
		} else {
			ThrowModuleChanged(id + 1);
		}
	}

	/// <summary>
	/// Subscribers run before lastModule updates, so LastModule still reports the previous step
	/// while they run.
	/// </summary>
	void ThrowModuleChanged(int module) {
		if(ModuleChanged != null) ModuleChanged(module);
		lastModule = module;
	}
}
