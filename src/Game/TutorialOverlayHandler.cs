using System.Collections;
using System.Collections.Generic;
using PriveLio.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// The tutorials: each is a coroutine named by its id that shows one instruction, waits for the
/// player's action (OnClickTarget), records itself done in PlayerPrefs and takes the overlay away.
/// </summary>
public class TutorialOverlayHandler : MonoBehaviour, IUIOverlay {
	/// <summary>
	/// The global level of each tutorial; 99999999 stands for the first wrong sum.
	/// </summary>
	static readonly Dictionary<int, string> tutorialIds = new Dictionary<int, string> {
		{ 1, "CoPlayTutorial_1" },
		{ 3, "CoPlayTutorial_3" },
		{ 4, "CoPlayTutorial_4" },
		{ 5, "CoPlayTutorial_5" },
		{ 8, "CoPlayTutorial_8" },
		{ 99999999, "CoPlayTutorial_Wrong" },
	};

	static string activeTutorialId;

	public TextMeshPro messageText;

	private bool isWaitingTarget;
	private bool isTargetDone;

	public static bool IsActive() {
		return activeTutorialId != null;
	}

	public static string GetActiveTutorialId() {
		return activeTutorialId;
	}

	/// <summary>
	/// The tutorial of that level that is not done yet, or null.
	/// </summary>
	public static string GetAvailable(int globalLevel) {
		string id;
		if (!tutorialIds.TryGetValue(globalLevel, out id) || PlayerPrefs.HasKey(id)) {
			return null;
		}
		return id;
	}

	public static void Activate(string tutorialId) {
		activeTutorialId = tutorialId;
		Scene.ShowOverlay("TutorialOverlay", tutorialId);
	}

	public static void Deactivate() {
		if (activeTutorialId == null) {
			return;
		}
		activeTutorialId = null;
		Scene.CloseOverlay("TutorialOverlay");
	}

	public void OnEnterUIOverlay(object param) {
		isWaitingTarget = false;
		isTargetDone = false;
		StartCoroutine((string)param);
	}

	public void OnLeaveUIOverlay() {
		StopAllCoroutines();
	}

	public void DoDataExchange() {
	}

	/// <summary>
	/// The action counts only once the instruction is shown, so the action that opened a tutorial
	/// does not end it.
	/// </summary>
	void OnClickTarget() {
		if (isWaitingTarget) {
			isTargetDone = true;
		}
	}

	IEnumerator CoWaitTarget(string tutorialId, string message) {
		messageText.text = message;
		yield return null;
		isWaitingTarget = true;
		while (!isTargetDone) {
			yield return null;
		}
		PlayerPrefs.SetInt(tutorialId, 1);
		PlayerPrefs.Save();
		Deactivate();
	}

	IEnumerator CoPlayTutorial_1() {
		yield return CoWaitTarget("CoPlayTutorial_1", "Drag a block onto an empty tile.");
	}

	IEnumerator CoPlayTutorial_3() {
		yield return CoWaitTarget("CoPlayTutorial_3", "A sum adds up the dice along its line. Place a block.");
	}

	IEnumerator CoPlayTutorial_4() {
		yield return CoWaitTarget("CoPlayTutorial_4", "Tap a sum to see the tiles it adds up.");
	}

	IEnumerator CoPlayTutorial_5() {
		yield return CoWaitTarget("CoPlayTutorial_5", "Stuck? Tap the hint button.");
	}

	IEnumerator CoPlayTutorial_8() {
		yield return CoWaitTarget("CoPlayTutorial_8", "A tile can hold several sums. Complete all of them.");
	}

	IEnumerator CoPlayTutorial_Wrong() {
		yield return CoWaitTarget("CoPlayTutorial_Wrong", "That sum is wrong. Drag the die off its tile to take it back.");
	}
}
