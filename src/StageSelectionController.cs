/*
 * Drives one stage button in the stage selection menu. Start shows either the stage number or a
 * lock icon, based on the saved unlock state. SelectStage then either records the stage and tier
 * and loads the game scene with a random battle track, or opens the energy window when no energy
 * is left.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectionController : MonoBehaviour {

	public int stage;
	public int tier;
	Text buttonText;
	
	bool unlocked;
	public Image lockIcon;
	
	// Use this for initialization
	void Start () {

		buttonText = transform.GetChild(0).GetComponent<Text>();
		
		
		// Stage 1 and anything below it count as unlocked without asking DataManager.
		if(stage > 1)
		{
			unlocked = DataManager.StageUnlocked(stage);
		}
		else
		{
			unlocked = true;
		}
		
		
		if(unlocked != false)
		{
			buttonText.text = "" + stage;
			lockIcon.enabled = false;
		}
		else
		{
			buttonText.text = "";
			lockIcon.enabled = true;
		}
		
	}

	public void SelectStage()
	{
		
		if (unlocked == true)
		{
			if (DataManager.GetGameEnergy() > 0)
			{
				DataManager.SetSelectedStage(stage);
				DataManager.SetStageTier(tier);
				Application.LoadLevel ("Game");
				
				// Range with ints excludes the upper bound, so rand is 1, 2 or 3, one value per
				// battle track.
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
				GameObject adsObject = GameObject.Find("AdsController");
				adsObject.GetComponent<AdsController>().BannerHide();
			}
			else
			{
				GameObject adsObject = GameObject.Find("AdsController");
				adsObject.GetComponent<AdsController>().BannerHide();
				OpenWindow ("UI-GetEnergy");
				// The selection menu is destroyed so that only the energy window remains.
				GameObject objectToDestroy = GameObject.Find("UI-StageSelection");
				Destroy(objectToDestroy);
			}
		}
	}
	
	public void OpenWindow(string windowOpen)
	{
		GameObject window = Instantiate(Resources.Load("UI/" + windowOpen)) as GameObject;
		window.name = windowOpen;
	}
}
