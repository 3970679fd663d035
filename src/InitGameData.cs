/*
 * Prepares saved player data at launch: Awake seeds first-run values behind a version gate, then
 * Start sets defaults, logs the current state and starts platform services.
 */
using UnityEngine;

public class InitGameData : MonoBehaviour {

	// Use this for initialization
	// Only Triggers once per each game version released
	void Awake () {
		if(DataManager.GameVersionActive ("1.0") == false)
		{
			// Releasing Game v1.0
			DataManager.SetCurrentCharacter("Rice");
			DataManager.SetStat("Exp", (DataManager.DefaultExpToLevelUp()));

			// Marking the version after seeding keeps later launches from resetting the character
			// and experience.
			DataManager.ActivateGameVersion("1.0");
		}
	}
	void Start () 
	{
		
		DataManager.SetDefaultLocation("Wastelands");
		
		GameSettingsController.SetDefaultVolume();
		GameSettingsController.SetDefaultGraphicsQuality();

		Debug.Log (DataManager.GetCurrentLocation ());
		Debug.Log (PlayerPrefs.GetString(DataManager.GetCurrentLocation () + "Bought"));
		Debug.Log (DataManager.GetCurrnetCharacter ());
		GooglePlayServicesController.GPGActivate ();
		AdsController.ResetReward();
	}
}
