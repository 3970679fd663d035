/*
 * Connects the game to Google Play Games through Unity's Social API, covering activation, sign-in,
 * leaderboard display and score posting. Sign-in and a successful score post each grant crystals
 * only once, guarded by named reward keys in DataManager. The instance login also updates a status
 * label. The static one signs in from any script without touching UI.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GooglePlayServicesController : MonoBehaviour {

	public static string leaderboardsID = "YOUR_LEADERBOARD_ID";

	public static string googleLoginReward = "googleLoginReward";
	public static string googlePostScoreReward = "googleScoreReward";

	public Text status;
	// Use this for initialization
	void Start () {

		if(Social.localUser.authenticated){
			status.text = "World Strongest";
			status.resizeTextMinSize = 21;
		}else{
			status.text = "World Strongest\nLogin";
			status.resizeTextMinSize = 16;
		}

	}

	/// <summary>
	/// Makes Play Games the Social platform, so it has to run before the Authenticate calls below
	/// for them to reach Google Play.
	/// </summary>
	public static void GPGActivate(){

		PlayGamesPlatform.Activate ();

	}

	public void GPGLogin () {

		// On success it claims the one-time reward, posts any stored highscore above zero and
		// opens the leaderboard. On failure it only changes the label.
		Social.localUser.Authenticate( (bool success) => {
			if(success){

				ClaimLoginReward();

				status.text = "World Strongest";
				status.resizeTextMinSize = 21;

				if(DataManager.GetHighscore() > 0){
					PostScore(DataManager.GetHighscore());
				}
				ShowLeaderboardsUI();
			}else{
				status.text = "Login Failed";
				status.resizeTextMinSize = 21;
			}
		});

	}

	public static void ClaimLoginReward(){

		if(!DataManager.IsRewardClaimed(googleLoginReward)){
			DataManager.AddCrystals(DataManager.GetCrystalCount(), 1);
			DataManager.ClaimReward(googleLoginReward);
		}

	}

	public static void GlobalGPGLogin(){

		Social.localUser.Authenticate( (bool success) => {
			if(success){

				ClaimLoginReward();

			}
		});

	}

	public static void ShowLeaderboardsUI(){

		if(Social.localUser.authenticated){
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardsID);
		}
	}

	public static void PostScore(int value){

		if(Social.localUser.authenticated){

			Social.ReportScore(value, leaderboardsID, (bool success) => {
				if(success){

					// The two-crystal reward is paid on the first successful post only; later
					// posts still report the score.
					if(!DataManager.IsRewardClaimed(googlePostScoreReward)){
						DataManager.AddCrystals(DataManager.GetCrystalCount(), 2);
						BattleText.TriggerScreenText("+2 cp",25);
						DataManager.ClaimReward(googlePostScoreReward);
					}

				}

			});

		}
	}
}
