using UnityEngine;

/// <summary>
/// Volume and graphics quality: a first run stores the defaults, every run applies what is saved.
/// </summary>
public class GameSettingsController {

	public static void SetDefaultVolume () {
		if (!PlayerPrefs.HasKey("Volume")) {
			PlayerPrefs.SetFloat("Volume", 1f);
		}
		AudioListener.volume = PlayerPrefs.GetFloat("Volume");
	}

	public static void SetDefaultGraphicsQuality () {
		// The device's own level is the default.
		if (!PlayerPrefs.HasKey("Graphics Quality")) {
			PlayerPrefs.SetInt("Graphics Quality", QualitySettings.GetQualityLevel());
		}
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Graphics Quality"));
	}
}
