using UnityEngine;

/// <summary>
/// What plays, printed as it is heard: the music that PlayBGM starts and the effects. There is no
/// audio device; music is heard only while EnableBGM is on, effects while EnableSFX is on. Switching
/// EnableBGM on makes the music that is playing heard again. Both switches are kept in PlayerPrefs.
/// </summary>
public static class BMSoundHelper {
	static string bgm;

	public static bool EnableSFX {
		get { return PlayerPrefs.GetInt("EnableSFX", 1) != 0; }
		set {
			PlayerPrefs.SetInt("EnableSFX", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool EnableBGM {
		get { return PlayerPrefs.GetInt("EnableBGM", 1) != 0; }
		set {
			if (value && !EnableBGM && bgm != null) {
				Debug.Log("BGM " + bgm);
			}
			PlayerPrefs.SetInt("EnableBGM", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static void Play(string name, bool loop = false, float volume = 1f) {
		if (EnableSFX) {
			Debug.Log("SFX " + name);
		}
	}

	public static bool IsPlaying(string name) {
		return bgm == name;
	}

	public static void PlayBGM(string name, float fadeTime, bool loop = true, bool crossFade = true) {
		bgm = name;
		if (EnableBGM) {
			Debug.Log("BGM " + name);
		}
	}

	public static void StopBGM(float delay, bool fadeOut, float fadeTime) {
		bgm = null;
	}
}
