/*
 * Runs one stage. Awake loads the stage's wave prefab, a random location variant and the player.
 * Update advances waves, spawns each wave's enemies and ends the stage. Static fields publish
 * play-area borders, bonuses and the gameOver and failed flags to other scripts. Here gameOver is
 * set only when the waves run out, while failed is only read. After game over, a one-second delay
 * passes before a single result window and a single interstitial appear.
 */
using UnityEngine;

public class StageController : MonoBehaviour {

	
	public Transform[] spawnPoints;
	public static bool initWave = false;
	private float secondsToNextWave = 3f;
	float nextWaveTimer;
	private float stageCompleteTimer = 1f;
	public static bool gameOver;
	private bool completed;
	public static bool failed;
	
	private bool triggerWindow;


	private GameObject player;
	public Transform playerSpawnPoint;

	private float waveTextTimer;
	
	private GameObject stageWaveGameobject;
	[HideInInspector]
	public StageWaveObject waveObject;

	public GameObject sky;
	public GameObject floor;
	public GameObject wallLeft;
	public GameObject wallRight;

	public static float borderLeft;
	public static float borderRight;
	public static float borderSky;
	public static float borderFloor;

	public static float expBonusMultiplier;
	public static int currencyBonus;

	private GameObject location;
	private int lastSpawnPoint;
	private int curSpawnPoint;

	private bool findUI;
	private GameObject[] ui;

	public static int highscore;

	private AdsController adsController;
	private bool adTriggered;


	void Awake(){

		// Statics keep their values across scene loads, so without this reset a retried stage
		// would start already over.
		failed = false;
		gameOver = false;
		initWave = false;
		nextWaveTimer = secondsToNextWave;
		
		borderLeft = wallLeft.transform.position.x;
		borderRight = wallRight.transform.position.x;
		borderSky = sky.transform.position.y;
		borderFloor = floor.transform.position.y;

		expBonusMultiplier = PlayerPrefs.GetFloat("Stage Bonus Multiplier");

		// Energy is spent on every stage start, before any loading.
		DataManager.ConsumeGameEnergy();

		// A selected stage of 0 or below falls back to the default stage in tier 0. Otherwise,
		// tier 2 with stage 5 loads "Stages/Tier-2/stage-5".
		if(DataManager.GetSelectedStage() <= 0){
			stageWaveGameobject = Instantiate(Resources.Load ("Stages/Tier-0/" + "stage" + "-" + DataManager.DefaultSelectedStage())) as GameObject;
		}else{
			stageWaveGameobject = Instantiate(Resources.Load ("Stages/Tier-" + DataManager.GetStageTier() + "/" + "stage" + "-" + DataManager.GetSelectedStage())) as GameObject;
		}
		
		waveObject = stageWaveGameobject.GetComponent<StageWaveObject>();

		// Integer Random.Range excludes its upper bound, so the suffix is 1, 2 or 3.
		location = Instantiate (Resources.Load ("Locations/" + DataManager.GetCurrentLocation() + "_" + Random.Range(1,4))) as GameObject;
		currencyBonus = location.GetComponent<LocationLogic>().currencyBonus;
		// Overwrites the PlayerPrefs multiplier read earlier, so the location's value is the one
		// that remains.
		expBonusMultiplier = location.GetComponent<LocationLogic>().expBonus;

		if(location.GetComponent<LocationLogic>().skyLocation){

			sky.collider.enabled = false;
			floor.collider.enabled = false;

		}

		player = Instantiate (Resources.Load ("Characters/" + DataManager.GetCurrnetCharacter())) as GameObject;
		player.transform.position = playerSpawnPoint.position;

		if(waveObject == null){
			Debug.LogError("Wave Object is missing!");
		}

		// WaveCount is the index of the last wave, so CurrentWave 0 with WaveCount 2 shows "Wave
		// 1/3".
		BattleText.TriggerScreenText("Wave " + (waveObject.CurrentWave() + 1) + "/" + (waveObject.WaveCount() + 1),31);

		highscore = DataManager.GetHighscore();

		adsController = GameObject.Find("AdsController").GetComponent<AdsController>();
		adsController.StartAds();


	}

	void NewGameInit(){

		// Acts only on the first stage ever played; after that the PlayerPrefs flag stops it.
		if(PlayerPrefs.GetString("NewGame") != "true"){

			UIController.GlobalPauseGame();
			Instantiate (Resources.Load ("UI/UI-MovesList"));
			adsController.BannerShow();
			PlayerPrefs.SetString("NewGame", "true");

		}

	}

	// Update is called once per frame
	void Update () {

		NewGameInit();

		// Passing the last index means every wave is done and the stage is won.
		if(waveObject.CurrentWave() > waveObject.WaveCount()){
			gameOver = true;
			completed = true;
		}else{

			//End of Wave
			if(waveObject.NumberOfEnemiesToSpawn() <= 0){
				
				// Between waves, a three-second countdown prints the truncated remaining seconds
				// once per second. After the last wave, the index simply moves past WaveCount.
				if(waveObject.CurrentWave() != waveObject.WaveCount()){
					nextWaveTimer -= Time.deltaTime;
					waveTextTimer -= Time.deltaTime;
					
					if(waveTextTimer <= 0f){
						BattleText.TriggerScreenText("" + (int)nextWaveTimer, 28);	
						waveTextTimer = 1f;
					}
					
					if(nextWaveTimer <= 0f){
						nextWaveTimer = secondsToNextWave;
						waveTextTimer = 1f;
						waveObject.IncrementCurrentWave();
						BattleText.TriggerScreenText("Wave " + (waveObject.CurrentWave() + 1)+ "/" + (waveObject.WaveCount() + 1),31);
						initWave = false;
					}
				}else{
					waveObject.IncrementCurrentWave();
				}
				
			}else{
				// initWave makes InitWave spawn only once per wave, and it is cleared when the
				// next wave begins.
				if(!initWave){
					InitWave();

					initWave = true;

		    	}
			}
		}

		if(gameOver){

			stageCompleteTimer -= Time.deltaTime;

			if(stageCompleteTimer < 0){

				// triggerWindow and adTriggered limit the result window and the ad to one each,
				// although this block runs every frame.
				if(completed && !triggerWindow){
										
						// Below the stage cap, the window variant depends on remaining energy. At
						// the cap, the final window is shown. The stage is unlocked either way.
						if(DataManager.GetSelectedStage() < DataManager.StageCap()){
							if(DataManager.GetGameEnergy() > 0){
								Instantiate(Resources.Load("UI/UI-Stage-Complete"));
							}else{
								Instantiate(Resources.Load("UI/UI-Stage-Complete-E"));
							}

							if(waveObject.endOfTier){
								DataManager.IncrementTier();
							}

						}else{
						    Instantiate(Resources.Load("UI/UI-Stage-Complete-Final"));
						}
				
							DataManager.UnlockStage();

							triggerWindow = true;
						
					}

					if(failed && !triggerWindow){
						
						if(DataManager.GetGameEnergy() > 0){
							Instantiate(Resources.Load("UI/UI-Stage-Failed"));
						}else{
							Instantiate(Resources.Load("UI/UI-Stage-Failed-E"));
						}
						
						triggerWindow = true;
					}

				if(!adTriggered){
					adsController.ShowInterstitial();
					adsController.BannerShow();
					adTriggered = true;
				}
				
			}

			//Close UI
			CloseUI();
			// This and CloseUI run every frame from the first game-over frame, before the delay
			// ends.
			AdsController.ResetReward();
	
		}

	}

	//Spawn Enemies Based on WaveObject
	void InitWave(){

		// The index advances before each use. With 3 points and a random start of 2, four enemies
		// land at points 0, 1, 2 and 0.
		curSpawnPoint = Random.Range(0, spawnPoints.Length);
		for(int i = waveObject.NumberOfEnemiesToSpawn(); i > 0 ; i--){

			GameObject enemy = Instantiate(waveObject.Enemy()) as GameObject;
            enemy.GetComponent<CharacterStats>().statPoints = waveObject.EnemyLevel();

			if(spawnPoints != null){

				curSpawnPoint += 1;
				if(curSpawnPoint > spawnPoints.Length - 1){
					curSpawnPoint = 0;
				}
				
				enemy.transform.position = spawnPoints[curSpawnPoint].position;

			}

		}
		
	}

	void CloseUI(){

		// Only active objects are found, so once the panels are hidden, later calls each frame
		// find nothing new.
		ui = GameObject.FindGameObjectsWithTag("PlayerUI");
		foreach(GameObject panel in ui){
			panel.SetActive(false);
		}

	}
	
}
