using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per-character stats for the player and every enemy. The "Player" tag selects saved stats and the
/// hub; other tags get random enemy stats.
/// </summary>
public class CharacterStats : MonoBehaviour {

    string characterName;
	public int level;
	public float basePowerLevel; // what the power level is before being divided by character's curEnergy
	public float maxPowerLevel; // what the power level is when divided by character's curEnergy
	public float powerLevel; // average of a character's stat
	public float curPowerLeveL; // current character's power level (dependant on curEnergy)
	public float energy = 100f; // sum of current energy in bars	
	public float curEnergy; // character's energy
	public float powerLevelBoost; // boost from stats(maybe equipment too)
	public float strength = 1f; // strength stat
	public float curStrength; // current strength stat (dependant on pl and curEnergy)
	public float defense; // defense stat (dependant on pl, curEnergy and str)
	public float power = 1f; // power stat (dependant on pl, curEnergy)
	public float curPower; // current poer stat (dependant on pl, curEnergy)
	public float speed; // speed stat
    [HideInInspector] public float curSpeed; // curSpeed stat(dependant on pl and curEnergy)
	public float mastery; // mastery stat
	public float _speed = 1f; // speed points added to the speed stat
	public float _mastery = 1f; // mastery points added to the mastery stat

	private Text textPowerLevel; // character power level
	private Text textExp; // player's current experience
    private Text textTransformationName; // name of the player's transformation

	private Image ScreenHP; // player healthpoint bar
	private Text ScreenHP_Percentage; // player healthpoint remaining percentage
	private Image ScreenEN; // player energy bar
	private Image ScreenExp; // player experience bar

    private GameObject enemyHub; // enemy stats are displayed here
    private Image enemyHP;        // enemy healthpoint bar
    private Text enemyHP_Percentage; // enemy healthpoint remaining percentage
    private Image enemyEN;           // enemy energy bar
    private Text enemyPL;            // enemy power level
    private Text enemyTransformationName; // name of the enemy's transformation

    private GameObject highscoreText;  // a magic text that appears on player's side when you beat the highscore

    public float statPoints;

	public float exp; // current exp stat value
	public float expToLevelUp; // required exp for the character to reach next level
    public float addedExpToLevelUpMultiplier; // additional exp needed to level up
    private float hubUpdateTimerReset = 0.05f; // reset value for hubUpdateTimer

	private float hubUpdateTimer;
	private float highscoreUpdateTimer = 1f;
	private GameObject UIHub;

	public float transformationSustainTimer = 5f;
	public float defaultTransformationSustainTimer = 5f;
	private float formMultiplier;

    public float curEnergyProcent;     // energy remaining percentage
    private float plStabilizer;        // a power level value which gets divided and multiplied in stat calculations
    public float playerPowerLevelBoost;// the player's power level boost
	public float playerSpeed;          // player's speed
	public float playerMastery;        // player's mastery
	public float fullHP;               // the healthpoint that character will have when reaching higher than 0 percentage
	public float curHP;                // the character's healthpoint
    public float HP_ratio;             // remaining healthpoint percentage

    private int levelCap; // max level for characters
    private int randomAssigner; // random number helper

    public float enemyLevel;           // the level the enemy started with
    public float enemyPowerLevelBoost; // the power level boost with which enemy will start
    public float enemySpeed;           // the speed stat with which enemy will start
    public float enemyMastery;         // the mastery stat with which enemy will start

    private float curExpValue = 2f;         // the current value of exp that will drop
    private float expValueMultiplier = 0.5f;// the multiplier to exp value
    public float expValue;             // the exp value that character will drop
    private int toExpIncrease = 1;          // multiplier needed to increase exp value
    private int toExpIntcreseMultiplier = 2;// multiplier for toExpIncrease to auto-increment.Ex. 1 -> 2 -> 4 -> 8

	private void Start () {
        hubUpdateTimer = hubUpdateTimerReset; // init the reset value of hubupdate timer

		// Only the player gets a hub; on enemies the UI fields stay null and the null checks in
		// Update skip them.
		if (this.gameObject.tag == "Player") {
            UIHub = Instantiate(Resources.Load("UI/UI_PlayerHub")) as GameObject;// instantiate UI hub
            UIHub.name = "UI_PlayerHub";

            // function to manage hubs' elements

            #region PlayerHub elements

            ScreenHP = UIHub.GetComponent<PlayerHubController>().ScreenHP;
            ScreenEN = UIHub.GetComponent<PlayerHubController>().ScreenEN;
            ScreenHP_Percentage = UIHub.GetComponent<PlayerHubController>().ScreenHP_Percentage;
            ScreenExp = UIHub.GetComponent<PlayerHubController>().ScreenExp;

            textPowerLevel = UIHub.GetComponent<PlayerHubController>().textPowerLevel;
            textExp = UIHub.GetComponent<PlayerHubController>().textExp;
            textTransformationName = UIHub.GetComponent<PlayerHubController>().textTransformationName;

            enemyHub = UIHub.GetComponent<PlayerHubController>().enemyHub;
            enemyHP = UIHub.GetComponent<PlayerHubController>().enemyHP;
            enemyHP_Percentage = UIHub.GetComponent<PlayerHubController>().enemyHP_Percentage;
            enemyEN = UIHub.GetComponent<PlayerHubController>().enemyEN;
            enemyPL = UIHub.GetComponent<PlayerHubController>().enemyPL;
            enemyTransformationName = UIHub.GetComponent<PlayerHubController>().enemyTransformationName;

            highscoreText = UIHub.GetComponent<PlayerHubController>().highscore;

            #endregion
		}

		InitStats();

	}

	private void Update () {
		hubUpdateTimer -= Time.deltaTime;
        // The hub redraws every 0.05 s rather than every frame.
        if (hubUpdateTimer <= 0f) { // fetch hub UI elements

			if (textPowerLevel != null) {
				textPowerLevel.text = "Pl: " + DataManager.ParsePowerLevel( curPowerLeveL );
                // Below 10, the raw value rounded to two decimals replaces the parsed text.
                if (curPowerLeveL < 10f) // second level of PL(in shown number value) has 2 values after comma everytime
                    textPowerLevel.text = "Pl: " + System.Math.Round(curPowerLeveL, 2);
			}

			if (ScreenHP != null) {
                ScreenHP.fillAmount = 1f * (curHP / fullHP);
			}

            if (ScreenHP_Percentage != null) {
                ScreenHP_Percentage.text = System.Math.Round( (100f * HP_ratio), 2 ) + "%";
            }

			if (ScreenEN != null) {
                ScreenEN.fillAmount = 1f * (curEnergy / energy);
            }

            if (ScreenExp != null) {
                // At the level cap the bar is drawn full.
                if (level < DataManager.LevelCap()) { 
                    ScreenExp.fillAmount = 1f * (exp / expToLevelUp);
                }
                else {
                    ScreenExp.fillAmount = 1f;
                }
            }

            if (textExp != null) {
                if (level < DataManager.LevelCap()) { 
                    textExp.text = "Next Level: " + System.Math.Round( (100f * (exp / expToLevelUp)), 2) + "%";
                }
                else {
                    textExp.text = "Full Potential Reached";
                }
            }

            if (textTransformationName != null) {
                textTransformationName.text = this.GetComponent<CharacterActions>().transformationName;
            }

            // The enemy panel shows only while the target is within 15 units.
            if (this.GetComponent<CharacterActions>().TargetDistance() < 15f) {
                if (enemyHub != null) {
                    enemyHub.SetActive(true);
                    if (enemyHP != null) {
                        enemyHP.fillAmount = 1f * (this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().curHP / this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().fullHP );
                    }
                    if (enemyHP_Percentage != null) {
                        enemyHP_Percentage.text = "" + System.Math.Round(100f * (this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().HP_ratio), 2) + "%";
                    }
                    if (enemyEN != null) {
                        enemyEN.fillAmount = 1f * (this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().curEnergy / this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().energy);
                    }
                    if (enemyPL != null) {
                        enemyPL.text = "Pl: " + DataManager.ParsePowerLevel( this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().curPowerLeveL );
                        if (this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().curPowerLeveL < 10f)
                            enemyPL.text = "Pl: " + System.Math.Round(this.GetComponent<CharacterActions>().target.GetComponent<CharacterStats>().curPowerLeveL, 2);
                    }

                    enemyTransformationName.text = this.GetComponent<CharacterActions>().target.GetComponent<CharacterActions>().transformationName;
                }

            }
            else {
                if (enemyHub != null)
                    enemyHub.SetActive(false);
            }

            #region Hub Timer Reset
			hubUpdateTimer = hubUpdateTimerReset;
        }
		#endregion

        #region Level Up Key
        // Player only, below the cap: Space adds exactly one level's exp plus 1000 currency.
        if (this.gameObject.tag == "Player" && level < DataManager.LevelCap () ) {
            if (Input.GetKeyDown(KeyCode.Space)) {
                exp += expToLevelUp;
                DataManager.AddCurrency(1000);
            }
		}
        #endregion

        CalculateStats();
	}

    /// <summary>
    /// Initializes the player's primary stats
    /// </summary>
	private void InitStats() {

		if (this.gameObject.tag == "Player") {

            #region Player starting stats

            // Level must be loaded before InitPowerLevel, which reads it.
            level = (int)DataManager.GetStat("Level");

            // Characters start at a quarter of the default 100 energy.
            curEnergy = 25f;

            // powerLevel must exist before the next line derives the starting curPowerLeveL from
            // it.
            InitPowerLevel();
            curPowerLeveL = powerLevel * (curEnergy / energy);
            InitHP();

            _speed = DataManager.GetStat("speed");
            _mastery = DataManager.GetStat("mastery");

            statPoints = DataManager.GetStat("Stat Points");

            exp = DataManager.GetStat("Exp");
            expToLevelUp = DataManager.GetStat("Exp To Level Up");
            if (expToLevelUp < DataManager.DefaultExpToLevelUp()) { // ensures there won't be situation where a player couldn't level up after a while
                expToLevelUp = DataManager.DefaultExpToLevelUp();   // due to DefaultExpToLevelUp's value increase
            }
            addedExpToLevelUpMultiplier = DataManager.GetStat("Added Exp To Level Up Multiplier");
            #endregion
        }
        else {

            #region Enemy stats setup
            curEnergy = 25f;
			
            EnemyStatRandomizer();
			#endregion
		}


	}

    /// <summary>
    /// Calculates all necessary stats that need constant recalculation
    /// </summary>
    private void CalculateStats() {

		if (this.GetComponent<CharacterActions>().transformed) {

            #region Transformation Stat Sustainer
            transformationSustainTimer -= Time.deltaTime;

			// For the first defaultTransformationSustainTimer seconds of a form, energy is held at
			// 100 and does not drain.
			if (transformationSustainTimer > 0f) {
				curEnergy = 100f;
			} 
			else {
				// This compares the previous frame's curPowerLeveL. The form lasts while
				// formMultiplier times the energy fraction stays above 1, so with a multiplier of
				// 2 it ends once energy drops to half.
				if (curPowerLeveL > powerLevel) {
					// Energy drains by formCost divided by mastery each second, so a cost of 10
					// with mastery 2 takes 5 energy a second. mastery here still holds last
					// frame's value.
					curEnergy -= (this.GetComponent<CharacterActions>().formCost / mastery) * Time.deltaTime;
				}
				else if (curPowerLeveL <= powerLevel) {
					this.GetComponent<CharacterActions>().transformed = false;
				}
			}
            #endregion

        } else {
			// Reset whenever not transformed, so every new transformation gets the whole sustain
			// window.
			transformationSustainTimer = defaultTransformationSustainTimer;
		}

        curEnergyProcent = (curEnergy / energy);

		// Drained energy can go below zero; clamping the fraction keeps it from scaling stats
		// below zero.
		if (curEnergyProcent <= 0f)
			curEnergyProcent = 0f;


        // Example: powerLevel 1000, formMultiplier 2 and half energy give 1000.
        curPowerLeveL = powerLevel * this.GetComponent<CharacterActions>().formMultiplier;
		curPowerLeveL *= curEnergyProcent;

		// The floor keeps stats from collapsing to zero when energy runs out.
		if (curPowerLeveL < DataManager.MinimumCurrentPowerLevel(powerLevel))
			curPowerLeveL = DataManager.MinimumCurrentPowerLevel(powerLevel);

		// plStabilizer has to be set before HPLogic and the strength and power lines that read it.
		plStabilizer = curPowerLeveL * DataManager.PowerLevelDifferenceStabilizer();

		HPLogic();

        #region Strength Calculations

        curStrength = plStabilizer * DataManager.StrengthStatMultiplier();
		// The floor equals the multiplier, the value a plStabilizer of 1 would give; power and
		// health use the same pattern.
		if (curStrength <= DataManager.StrengthStatMultiplier())
			curStrength = DataManager.StrengthStatMultiplier();

		#endregion

        #region Power Calculations

        curPower = plStabilizer * DataManager.PowerStatMultiplier();
		if (curPower <= DataManager.PowerStatMultiplier())
			curPower = DataManager.PowerStatMultiplier();
		
		#endregion

        defense = curStrength * DataManager.DefenseStatMultiplier();

		// Rebuilt from 3.5 each frame so multipliers don't compound. Level 5, _speed 3, multiplier
		// 0.1 at half energy: 3.5 + 8 × 0.1 × 0.5 = 3.9, before the form multiplier.
		speed = 3.5f; // base speed is always 3.5f
		speed += ((level + _speed) * DataManager.SpeedStatMultiplier()) * curEnergyProcent;
		speed *= this.GetComponent<CharacterActions>().formSpeedMultiplier;

		// Unlike speed, mastery ignores current energy.
		mastery = (level + _mastery) * DataManager.MasteryStatMultiplier();

        LevelUp();

		// Checked once a second. A record is stored as soon as it is beaten, so the text only
		// stays up while the power level keeps beating the previous check, about a second per new
		// record.
		if (this.gameObject.tag == "Player") {
			highscoreUpdateTimer -= Time.deltaTime;

			if (highscoreUpdateTimer < 0f) {
				// The cast drops the fraction, so rises of less than a whole point are not
				// recorded.
				if ((int)curPowerLeveL > StageController.highscore) {
					StageController.highscore = (int)curPowerLeveL;
					DataManager.SetHighscore(StageController.highscore);
					GooglePlayServicesController.PostScore(StageController.highscore);
					highscoreText.SetActive(true);
				}
				else {
					highscoreText.SetActive(false);
				}
				highscoreUpdateTimer = 1f;
			}
		}


	}

    /// <summary>
    /// Initializes character's power level
    /// </summary>
	private void InitPowerLevel() {
        
		// Tags other than these two leave powerLevel unchanged.
		if (this.gameObject.tag == "Player") {

            playerPowerLevelBoost = DataManager.GetStat("power level boost");
			playerSpeed = DataManager.GetStat("speed");
			playerMastery = DataManager.GetStat("mastery");
			
			powerLevel = DataManager.PowerLevelCalculator(level, playerPowerLevelBoost);

        }
		else if (this.gameObject.tag == "Enemy" ) {

			powerLevel = DataManager.PowerLevelCalculator(enemyLevel, enemyPowerLevelBoost);
			
		}

	}

    /// <summary>
    /// Health points initializer
    /// </summary>
	private void InitHP() {

        // HPLogic overwrites fullHP and curHP every frame; only this ratio of 1 carries over.
        HP_ratio = 1f;

        fullHP = 1000f;
        curHP = fullHP * HP_ratio;
	}

    /// <summary>
    /// Ensures that current health point will change as it needs
    /// </summary>
	private void HPLogic() {
        
		fullHP = plStabilizer * DataManager.HealthStatMultiplier();
        

		if (fullHP <= DataManager.HealthStatMultiplier())
			fullHP = DataManager.HealthStatMultiplier();

        // curHP is rebuilt from HP_ratio every frame, so damage and healing have to change
        // HP_ratio. A direct write to curHP only lasts until the next frame.
        curHP = fullHP * HP_ratio;

	}

    /// <summary>
    /// Levelup function
    /// </summary>
	private void LevelUp() {

		if (this.gameObject.tag == "Player") {

			// At most one level is gained per frame and leftover exp carries over, so a large gain
			// levels up over several frames in a row. There is no cap check here; the shown exp
			// sources stop adding at LevelCap.
			if (exp >= expToLevelUp) {
				level++;
                statPoints++;
				exp -= expToLevelUp;
                // This uses the added multiplier before it grows, so each level's threshold rises
                // more than the last. With ExpToLevelUpMultiplier 10 and AddedLevelMultiplier 5
                // starting from zero, it rises by 10, then 15, then 20.
                expToLevelUp += DataManager.ExpToLevelUpMultiplier() + addedExpToLevelUpMultiplier;
                addedExpToLevelUpMultiplier += DataManager.AddedLevelMultiplier();

				// Everything changed above is saved at once, so a restart resumes on the same
				// level and exp curve.
				DataManager.SetStat("Level", level);
                DataManager.SetStat("Stat Points", statPoints);
				DataManager.SetStat("Exp", exp);
				DataManager.SetStat("Exp To Level Up", expToLevelUp);
                DataManager.SetStat("Added Exp To Level Up Multiplier", addedExpToLevelUpMultiplier);

                InitPowerLevel();
                fullHP = powerLevel * DataManager.HealthStatMultiplier();

                BattleText.TriggerFloatText("Level Up", this.transform.position + (Vector3.up * 2.5f)); //trigger text that it raised level and
				Sfx.PlaySoundEffect("sfx-level-up");//trigger level up sound effect

			}

		}


	}

    /// <summary>
    /// Returns randomized stat value
    /// </summary>
    /// <returns>randomized integer value between 1 and 3</returns>
	private int RandomStat() {

		return Random.Range(1, 4);

	}

    /// <summary>
    /// Calculates exp value that the enemy will give to player when defeated
    /// </summary>
    /// <param name="lvl">enemy's level</param>
    /// <returns>Exp value that enemy will give to player when defeated</returns>
	private float ExpCalc(int lvl) {

        // Each pass adds 0.5 exp and uses up a step of levels that grows by 2 (1, then 3, then 5),
        // so the drop grows roughly with the square root of the level. Level 10: 10→9 (2.5), 9→6
        // (3), 6→1 (3.5), then stops and returns 3.5. The fields change in place, so a second call
        // continues from where the first stopped.
        while (lvl > toExpIncrease) {

            curExpValue += expValueMultiplier;

            lvl -= toExpIncrease;
            toExpIncrease += toExpIntcreseMultiplier;

        }

        return curExpValue;

	}

    /// <summary>
    /// Randomizes stats for an enemy
    /// </summary>
    private void EnemyStatRandomizer() {

        // Elites get one to three extra points, which raise level, exp drop and boosts together.
        if (this.GetComponent<EnemyAI>().isElite) {        // if given enemy is elite

            int increasedStatPoints = Random.Range(1, 4);  // random int value ranged between 1 and 3
            statPoints += increasedStatPoints;

        }

		// level and enemyLevel take statPoints before the EnemyLevelCap clamp, so level and exp
		// drop stay uncapped while the boosts below use the clamped value.
		level = (int)(this.statPoints);
        enemyLevel = statPoints;

        if (statPoints > DataManager.EnemyLevelCap())
            statPoints = DataManager.EnemyLevelCap();

		expValue = ExpCalc( (int)enemyLevel );
		this.GetComponent<EnemyAI>().fullExpValue = expValue;

        // This compares the unclamped level. At or above EnemyStatCap, every boost gets
        // EnemyStatCap instead of statPoints.
        if (level < DataManager.EnemyStatCap()) {   // basic stats randomization
            powerLevelBoost += statPoints;
            enemyPowerLevelBoost += statPoints;
            _speed += statPoints;
            enemySpeed += statPoints;
            _mastery += statPoints;
            enemyMastery += statPoints;
        }
        else {  // if angemy's level is higher than EnemyStatCap, set all stats to max
            powerLevelBoost += DataManager.EnemyStatCap();
            enemyPowerLevelBoost += DataManager.EnemyStatCap();
            _speed += DataManager.EnemyStatCap();
            enemySpeed += DataManager.EnemyStatCap();
            _mastery += DataManager.EnemyStatCap();
            enemyMastery += DataManager.EnemyStatCap();
        }

        // enemyLevel and enemyPowerLevelBoost must be filled before this, because InitPowerLevel
        // reads them for enemies.
        InitPowerLevel();
        InitHP();
    }



}
