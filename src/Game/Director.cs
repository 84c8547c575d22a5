using System;
using UnityEngine;

/// <summary>
/// The game's start: it loads the data and the wallet, records the version first installed and goes
/// to the first scene; then it records when the game was last played.
/// </summary>
public class Director : MonoBehaviour {
	public static int interstialShowCount = 0;
	public static bool isSpecialOfferShown = false;
	public static bool isTabMode = false;

	public string firstScene = "MainScene";

	void Start() {
		DataContainer<Data.Root>.Load();
		PriveLio.Wallet.Load();
		if (!PlayerPrefs.HasKey("FirstInstalledVersion")) {
			PlayerPrefs.SetString("FirstInstalledVersion", PriveLio.NativeInterface.GetBundleVersion());
		}
		Scene.ChangeTo(firstScene);
		PlayerPrefs.SetString("lastPlayed", DateTime.Now.ToString("yyyyMMddHHmmss"));
		PlayerPrefs.Save();
	}

	public static bool IsFirstInstalledVersion() {
		return PlayerPrefs.GetString("FirstInstalledVersion") == PriveLio.NativeInterface.GetBundleVersion();
	}
}
