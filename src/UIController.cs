/*
 * Handles UI button actions across scenes: pausing and resuming, opening and closing prefab
 * windows, scene loads, ad and share calls, music switching and saved choices. Pausing stores the
 * hidden player hub in a static field, and Continue reactivates it, so a pause from either the
 * instance or the static path can be undone by any UIController. Time is frozen by setting
 * timeScale to 0 and restored to 1 only in Continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	/// <summary>
	/// Kept because GameObject.Find does not return inactive objects, so the hub cannot be found
	/// again once it is hidden.
	/// </summary>
	public static GameObject hub;
	public GameObject windowToClose;
	public void PauseGame()
	{
		GameObject objectToDestroy = GameObject.Find("UI_Player_Controls");
		Destroy (objectToDestroy);
		hub = GameObject.Find ("UI_PlayerHub");
		hub.SetActive (false);
		Time.timeScale = 0;
	}

	public static void GlobalPauseGame()
	{
		GameObject objectToDestroy = GameObject.Find("UI_Player_Controls");
		Destroy (objectToDestroy);
		GameObject objectToHide = GameObject.Find ("UI_PlayerHub");
		objectToHide.SetActive (false);
		hub = objectToHide;
		Time.timeScale = 0;
	}
	
	public void OpenWindow(string windowOpen)
	{
		// Instantiate appends a clone suffix to the name; renaming to the resource name lets later
		// Find calls by that name locate the window.
		GameObject window = Instantiate(Resources.Load("UI/" + windowOpen)) as GameObject;
		window.name = windowOpen;
	}
	
	public void CloseWindow(GameObject self)
	{
		Destroy(self);
	}
	
	public void Continue()
	{
		// Null when no pause has happened yet; time is still restored.
		if (hub != null)
		{
			hub.SetActive (true);
		}
		Time.timeScale = 1;
	}
	
	public void NextLevel()
	{
		// Example: selected stage 4 becomes 5, then the current scene is reloaded with that value
		// saved.
		DataManager.SetSelectedStage(DataManager.GetSelectedStage() + 1);
		PlayBattleMusic ();
		Restart ();
	}
	
	public void Restart()
	{
		Application.LoadLevel (Application.loadedLevel);
	}
	
	public void LoadLevel(string levelName)
	{
		Application.LoadLevel (levelName);
	}
	
	public void QuitGame()
	{
		Application.Quit ();
	}
	
	public void ResetGame()
	{
		PlayerPrefs.DeleteAll ();
	}
	
	public void OpenURL(string url)
	{
		Application.OpenURL (url);
	}
	
	public void HideBannerAd()
	{
		GameObject AdsObject = GameObject.Find("AdsController");
		AdsObject.GetComponent<AdsController>().BannerHide();
		
	}

	public void ShowBannerAd()
	{
		GameObject AdsObject = GameObject.Find("AdsController");
		AdsObject.GetComponent<AdsController>().BannerShow();
	}
	
	public void TriggerInterstitialAd()
	{
		GameObject AdsObject = GameObject.Find("AdsController");
		AdsObject.GetComponent<AdsController>().ShowInterstitial();
	}
	
	public void MenuFacebook()
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=power.level.warrior");
	}

	public void MenuGoogle()
	{
		Application.OpenURL("https://plus.google.com/share?url=https://play.google.com/store/apps/details?id=power.level.warrior");

	}

	public void MenuTwitter()
	{

		Application.OpenURL("http://twitter.com/home?status=Play+Power+Level+Warrior+Free:+https://play.google.com/store/apps/details?id=power.level.warrior+%23indiedev+%23game+%23dragonball+%23alldev+%23googleplay+%23dragonballz+%23rpg");
	}
	
	// Update is called once per frame
	void Update () {
		// Only the instance on the pause button reacts, so other UIController copies in the scene
		// do not pause again; Escape also covers the Android back button.
		if (gameObject.name == "ButtonPause")
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				PauseGame();
				OpenWindow("Canvas_PauseMenu");
				// Removes the window assigned in the inspector once the pause menu is up.
				CloseWindow(windowToClose);
			}
		}
	}
	
	public void SetStageSet(string stagePrefabName)
	{
		PlayerPrefs.SetString("StageSet", stagePrefabName);
		
	}
	
	public void SelectCharacter(string characterName)
	{
		DataManager.SetCurrentCharacter (characterName);
	}
	
	public void PlayBattleMusic()
	{
		// Same three-way pick as stage selection: values 1 to 3 map to battleMusic1 through
		// battleMusic3.
		int rand = Random.Range(1, 4);
		GameObject musicObject = GameObject.FindWithTag("Music");
		
		if (rand == 1)
		{
			musicObject.GetComponent<GameMusicController>().audio.clip = musicObject.GetComponent<GameMusicController>().battleMusic1;
		}
		else if (rand == 2)
		{
			musicObject.GetComponent<GameMusicController>().audio.clip = musicObject.GetComponent<GameMusicController>().battleMusic2;
		}
		else
		{
			musicObject.GetComponent<GameMusicController>().audio.clip = musicObject.GetComponent<GameMusicController>().battleMusic3;
		}
		musicObject.GetComponent<GameMusicController>().audio.Play();
	}
	
	public void PlayMenuMusic()
	{
		GameObject musicObject = GameObject.FindWithTag("Music");
		musicObject.GetComponent<GameMusicController>().audio.clip = musicObject.GetComponent<GameMusicController>().mainManu;
		musicObject.GetComponent<GameMusicController>().audio.Play();
	}

	public void GooglePlayServicesLogin()
	{
		GooglePlayServicesController.GlobalGPGLogin ();
	}
}
