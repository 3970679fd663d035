using UnityEngine;
using System.Globalization;

/// <summary>
/// The save, kept in PlayerPrefs, and the game's rules that every script shares.
/// </summary>
public class DataManager {

	#region Stats

	public static float GetStat (string stat) {
		return PlayerPrefs.GetFloat(stat);
	}

	public static void SetStat (string stat, float value) {
		PlayerPrefs.SetFloat(stat, value);
	}

	public static int LevelCap () {
		return 100;
	}

	public static float DefaultExpToLevelUp () {
		return 10f;
	}

	// Each level's threshold rises by this plus the added multiplier (see CharacterStats.LevelUp).
	public static float ExpToLevelUpMultiplier () {
		return 10f;
	}

	public static float AddedLevelMultiplier () {
		return 5f;
	}

	// Level 0 still has a power level, so a new character can fight.
	public static float PowerLevelCalculator (float level, float powerLevelBoost) {
		return 10f + level * 5f + powerLevelBoost * 2f;
	}

	// The floor keeps an exhausted character at a tenth of its power level.
	public static float MinimumCurrentPowerLevel (float powerLevel) {
		return powerLevel * 0.1f;
	}

	public static float PowerLevelDifferenceStabilizer () {
		return 1f;
	}

	public static float StrengthStatMultiplier () {
		return 1f;
	}

	public static float PowerStatMultiplier () {
		return 1.5f;
	}

	public static float DefenseStatMultiplier () {
		return 0.5f;
	}

	public static float SpeedStatMultiplier () {
		return 0.1f;
	}

	public static float MasteryStatMultiplier () {
		return 1f;
	}

	public static float HealthStatMultiplier () {
		return 10f;
	}

	public static int EnemyLevelCap () {
		return 50;
	}

	public static int EnemyStatCap () {
		return 30;
	}

	/// <summary>
	/// A power level as the hub shows it: whole units with thousands separators.
	/// </summary>
	public static string ParsePowerLevel (float powerLevel) {
		return ((long)powerLevel).ToString("N0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// True in percent cases out of 100.
	/// </summary>
	public static bool RandomBool (int percent) {
		return Random.Range(0, 100) < percent;
	}

	#endregion

	#region Game Energy

	public static int MaxGameEnergy () {
		return 5;
	}

	// A new save starts with full energy.
	public static int GetGameEnergy () {
		return PlayerPrefs.GetInt("Game Energy", MaxGameEnergy());
	}

	public static void ConsumeGameEnergy () {
		PlayerPrefs.SetInt("Game Energy", (int)Mathf.Max(GetGameEnergy() - 1, 0));
	}

	public static void AddEnergy (int amount) {
		PlayerPrefs.SetInt("Game Energy", (int)Mathf.Min(GetGameEnergy() + amount, MaxGameEnergy()));
	}

	#endregion

	#region Stages

	public static int DefaultSelectedStage () {
		return 1;
	}

	public static int GetSelectedStage () {
		return PlayerPrefs.GetInt("Selected Stage");
	}

	public static void SetSelectedStage (int stage) {
		PlayerPrefs.SetInt("Selected Stage", stage);
	}

	public static int GetStageTier () {
		return PlayerPrefs.GetInt("Stage Tier");
	}

	public static void SetStageTier (int tier) {
		PlayerPrefs.SetInt("Stage Tier", tier);
	}

	public static void IncrementTier () {
		SetStageTier(GetStageTier() + 1);
	}

	public static int StageCap () {
		return 6;
	}

	// Winning a stage opens the one after it.
	public static void UnlockStage () {
		PlayerPrefs.SetInt("Stage " + (GetSelectedStage() + 1) + " Unlocked", 1);
	}

	public static bool StageUnlocked (int stage) {
		return PlayerPrefs.GetInt("Stage " + stage + " Unlocked") == 1;
	}

	#endregion

	#region Locations and Characters

	public static string GetCurrentLocation () {
		return PlayerPrefs.GetString("Current Location");
	}

	// Only a first run has no location: it gets this one, already bought.
	public static void SetDefaultLocation (string location) {
		if (!PlayerPrefs.HasKey("Current Location")) {
			PlayerPrefs.SetString("Current Location", location);
			PlayerPrefs.SetString(location + "Bought", "true");
		}
	}

	public static string GetCurrnetCharacter () {
		return PlayerPrefs.GetString("Current Character");
	}

	public static void SetCurrentCharacter (string character) {
		PlayerPrefs.SetString("Current Character", character);
	}

	#endregion

	#region Versions, Rewards and Currencies

	public static bool GameVersionActive (string version) {
		return PlayerPrefs.GetInt("Game Version " + version) == 1;
	}

	public static void ActivateGameVersion (string version) {
		PlayerPrefs.SetInt("Game Version " + version, 1);
	}

	public static bool IsRewardClaimed (string reward) {
		return PlayerPrefs.GetInt(reward) == 1;
	}

	public static void ClaimReward (string reward) {
		PlayerPrefs.SetInt(reward, 1);
	}

	public static void AddCurrency (int amount) {
		PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") + amount);
	}

	public static int GetCrystalCount () {
		return PlayerPrefs.GetInt("Crystals");
	}

	public static void AddCrystals (int currentCrystals, int amount) {
		PlayerPrefs.SetInt("Crystals", currentCrystals + amount);
	}

	public static int GetHighscore () {
		return PlayerPrefs.GetInt("Highscore");
	}

	public static void SetHighscore (int highscore) {
		PlayerPrefs.SetInt("Highscore", highscore);
	}

	#endregion
}
