/*
 * Drives the reward-video button and its confirmation windows. Each frame it picks what a video
 * would grant, stores that in the static rewardType and shows the matching icon. PlayRewardVideo
 * hands that type to AdsController, which grants it when the video finishes.
 */
using UnityEngine;

public class RewardVideoController : MonoBehaviour {

	public GameObject playRewardVideoButton;
	public GameObject expBonusWindow;
	public GameObject plusEnergyWindow;

	public GameObject iconExpBonus;
	public GameObject iconPlusEnergy;

	private AdsController adsController;
	public static string rewardType;


	// Use this for initialization
	void Start () {
	
		// Needs an object named "AdsController" in the scene, and initializes Unity Ads through
		// it.
		adsController = GameObject.Find("AdsController").GetComponent<AdsController>();
		adsController.CacheRewardVideo();
	
		InitRewardType();

	}

	/// <summary>
	/// Energy is offered when energy is empty or the exp bonus is already running; otherwise the
	/// exp bonus is offered.
	/// </summary>
	void InitRewardType(){
		if(DataManager.GetGameEnergy() == 0){
			rewardType = "Energy";
		}else if(AdsController.RewardActive() == true){
			rewardType = "Energy";
		}else{
			rewardType = "ExpBonus";
		}
	}
	
	// Update is called once per frame
	void Update () {

		InitRewardType();

		if(adsController.IsRewardVideoReady()){

			// With full energy and an active bonus, neither reward would help, so the button
			// hides.
			if(DataManager.GetGameEnergy() == DataManager.MaxGameEnergy() && AdsController.RewardActive() == true){
				playRewardVideoButton.SetActive(false);
			}else{
				playRewardVideoButton.SetActive(true);
			}

		}else{
			playRewardVideoButton.SetActive(false);
		}

		if(rewardType == "Energy"){
			iconPlusEnergy.SetActive(true);
			iconExpBonus.SetActive(false);
		}else if(rewardType == "ExpBonus"){
			iconExpBonus.SetActive(true);
			iconPlusEnergy.SetActive(false);
		}
	
	}

	public void PlayRewardVideo(){
		adsController.PlayRewardVideo(rewardType);
	}

	public void OpenFonfirmationWindow(){
		if(rewardType == "Energy"){
			plusEnergyWindow.SetActive(true);
		}else if(rewardType == "ExpBonus"){
			expBonusWindow.SetActive(true);
		}
	}

	public void CloseExpBonusConfirm(){
		expBonusWindow.SetActive(false);
	}

	public void CloseEnergyBonusConfirm(){
		plusEnergyWindow.SetActive(false);
	}
}
