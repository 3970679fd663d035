/*
 * Drives whole game scenarios through the helpers in Play: each test boots a fresh save, acts
 * through buttons, stats, components found by name or tag, or the ad and sign-in controllers, and
 * then asserts on PlayerPrefs, on those components and on the windows and texts that Program
 * records. Order inside a test matters, because most effects appear only after Play.Frames has
 * run. All tests share one static save and set of counters, which Play.Boot wipes at the start of
 * each.
 */
using System.Linq;
using GooglePlayGames;
using NativeX.UnityPlugin;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each thing the game does, from the menu of the start as a player reaches it.</summary>
public class GameplayTests {

	[Fact]
	public void AFirstStartSeedsTheSaveOnce () {
		Play.Boot();
		Assert.Equal("Rice", DataManager.GetCurrnetCharacter());
		Assert.Equal(DataManager.DefaultExpToLevelUp(), DataManager.GetStat("Exp"));
		Assert.True(DataManager.GameVersionActive("1.0"));
		Assert.Equal("Wastelands", DataManager.GetCurrentLocation());
		Assert.Equal("true", PlayerPrefs.GetString("WastelandsBought"));
		Assert.True(PlayerPrefs.HasKey("Volume") && PlayerPrefs.HasKey("Graphics Quality"));

		// Changing the save and booting again without clearing it checks that seeding happens
		// once: the values written here must survive the second boot rather than fall back to the
		// defaults asserted above.
		DataManager.SetStat("Exp", 3f);
		PlayerPrefs.SetString("Current Location", "Sky");
		Game.Boot();
		Play.Frames(2);
		Assert.Equal(3f, DataManager.GetStat("Exp"));
		Assert.Equal("Sky", DataManager.GetCurrentLocation());
	}

	[Fact]
	public void AnUnlockedStageStartsTheGame () {
		Play.Boot();
		// On a fresh save only stage 1 is open: stage 2 shows its lock icon, and stage 1's first
		// child label reads 1.
		Assert.True(Play.Button(2).lockIcon.enabled);
		Assert.False(Play.Button(1).lockIcon.enabled);
		Assert.Equal("1", Play.Button(1).transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);

		// The unlock flag takes effect when the menu loads, so the scene is reloaded and given two
		// frames before button 4 is looked up.
		PlayerPrefs.SetInt("Stage 4 Unlocked", 1);
		Application.LoadLevel("Menu");
		Play.Frames(2);
		// Showing the banner first lets the test see that choosing a stage hides it.
		Play.Ads.BannerShow();
		Play.Button(4).SelectStage();
		Assert.Equal(4, DataManager.GetSelectedStage());
		Assert.Equal(1, DataManager.GetStageTier());
		AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
		Assert.StartsWith("battle", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.False(Play.Banner.visible);
		// Selection, tier and battle music are set as soon as the stage is chosen, but the switch
		// to the Game scene only shows after one more frame.
		Play.Frames(1);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void AtZeroEnergyAStageButtonOpensGetEnergy () {
		Play.Boot();
		// With no energy, choosing a stage swaps the stage list for the energy window, and the
		// scene stays Menu.
		PlayerPrefs.SetInt("Game Energy", 0);
		Play.Button(1).SelectStage();
		Play.Frames(1);
		Assert.NotNull(GameObject.Find("UI-GetEnergy"));
		Assert.Null(GameObject.Find("UI-StageSelection"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void AStageIsPlayedToTheEnd () {
		Play.Boot();
		// The reward is triggered before the stage so that the end of the test can check that the
		// stage used it up.
		AdsController.TriggerReward();
		Play.Stage(1);
		// Starting a stage costs exactly one energy.
		Assert.Equal(DataManager.MaxGameEnergy() - 1, DataManager.GetGameEnergy());
		StageController stage = GameObject.FindWithTag("GameController").GetComponent<StageController>();
		Assert.Contains(stage.spawnPoints, point => point.position == Play.Enemy.transform.position);

		// With control set, the player's controls run every frame until the complete window opens,
		// up to 6000 frames, and the player must have lost some HP on the way.
		Assert.True(Play.Until(() => Program.windows.Contains("UI-Stage-Complete"), control: true));
		Assert.True(Play.Player.GetComponent<CharacterStats>().HP_ratio < 1f);
		// The recorded texts must hold both wave labels, the numbers 2 and 1, and the end of the
		// exp bonus.
		foreach (string text in new[] { "Wave 1/2", "2", "1", "Wave 2/2", "Exp Bonus Over!" })
			Assert.Contains(text, Program.texts);
		// Finishing stage 1 opens stage 2 but not 3, shows one NativeX interstitial, brings the
		// banner back and ends the reward.
		Assert.True(DataManager.StageUnlocked(2));
		Assert.False(DataManager.StageUnlocked(3));
		Assert.Equal(1, NativeXPlugin.shown);
		Assert.True(Play.Banner.visible);
		Assert.False(AdsController.RewardActive());
	}

	/// <summary>
	/// Play.Stage spends one energy, so a start with 5 leaves 4 and the plain failed window, while
	/// a start with 1 leaves 0 and the -E window.
	/// </summary>
	[Theory]
	[InlineData(5, "UI-Stage-Failed")]
	[InlineData(1, "UI-Stage-Failed-E")]
	public void ThePlayersDeathFailsTheStage (int energy, string window) {
		Play.Boot();
		PlayerPrefs.SetInt("Game Energy", energy);
		Play.Stage(1);
		// Zero HP kills the player: exactly one UI-Stage- window must open, the player is marked
		// dead and stage 2 stays locked.
		Play.Player.GetComponent<CharacterStats>().HP_ratio = 0f;
		Assert.True(Play.Until(() => Program.windows.Any(w => w.StartsWith("UI-Stage-"))));
		Assert.Equal(new[] { window }, Program.windows.Where(w => w.StartsWith("UI-Stage-")));
		Assert.True(Play.Player.GetComponent<CharacterActions>().dead);
		Assert.False(DataManager.StageUnlocked(2));
	}

	[Fact]
	public void ThePlayersStatsAndHubFollowTheSave () {
		Play.Boot();
		// With 5 of 40 exp the hub must read 5 / 40 = 12.5%; the multiplier of 5 drives the
		// threshold growth checked further down.
		DataManager.SetStat("Level", 3f);
		DataManager.SetStat("Exp", 5f);
		DataManager.SetStat("Exp To Level Up", 40f);
		DataManager.SetStat("Added Exp To Level Up Multiplier", 5f);
		// Signing in here lets the highscore reach the leaderboard at the end of the test; a
		// refused sign-in posts nothing.
		Social.localUser.Authenticate(success => { });
		Play.Stage(1);
		CharacterStats stats = Play.Player.GetComponent<CharacterStats>();
		Assert.Equal(3, stats.level);
		Assert.Equal(DataManager.PowerLevelCalculator(3, 0f), stats.powerLevel);
		// An enemy 3 units from the player shows the enemy hub with its power level; once it is
		// moved far away, the hub hides within three frames.
		Play.Enemy.transform.position = Play.Player.transform.position + Vector3.right * 3f;
		Play.Frames(3);
		PlayerHubController hub = GameObject.Find("UI_PlayerHub").GetComponent<PlayerHubController>();
		Assert.Equal("Next Level: 12.5%", hub.textExp.text);
		Assert.StartsWith("Pl: ", hub.textPowerLevel.text);
		Assert.Equal(stats.curHP / stats.fullHP, hub.ScreenHP.fillAmount);
		Assert.True(hub.enemyHub.activeSelf);
		Assert.StartsWith("Pl: ", hub.enemyPL.text);
		Play.Enemy.transform.position = new Vector3(15f, 12f, 0f);
		Play.Frames(3);
		Assert.False(hub.enemyHub.activeSelf);

		// Each level's threshold rises by 5 more than the last.
		stats.exp = 40f;
		// One frame turns 40 exp into level 4 and a threshold of 40 + 15 = 55; reaching 55 then
		// adds 20, for 75.
		Play.Frames(1);
		Assert.Equal(4f, DataManager.GetStat("Level"));
		Assert.Equal(55f, DataManager.GetStat("Exp To Level Up"));
		stats.exp = 55f;
		Play.Frames(1);
		Assert.Equal(75f, stats.expToLevelUp);
		// After the Space press the test expects level 6, 1000 currency in the save and a Level Up
		// text.
		Host.Press(KeyCode.Space);
		Play.Frames(2);
		Assert.Equal(6, stats.level);
		Assert.Equal(1000, PlayerPrefs.GetInt("Currency"));
		Assert.Contains("Level Up", Program.texts);

		// After 31 more frames a positive highscore is saved, and the same value sits on the
		// leaderboard.
		Play.Frames(31);
		Assert.True(DataManager.GetHighscore() > 0);
		Assert.Equal(DataManager.GetHighscore(), PlayGamesPlatform.Instance.scores[GooglePlayServicesController.leaderboardsID]);
	}

	[Fact]
	public void EnemyStatsComeFromStatPointsWithinTheCaps () {
		Play.Boot();
		Play.Stage(1);
		// Four stat points give the plain enemy level 4 and 2.5 exp. The elite, with the same
		// points, lands anywhere from 5 to 7. Sixty points give level 60, but its stat points and
		// power boost are held at the enemy caps.
		CharacterStats plain = Play.Spawn(10f, 0f, 4f).GetComponent<CharacterStats>();
		GameObject elite = Play.Spawn(10f, 2f, 4f);
		elite.GetComponent<EnemyAI>().isElite = true;
		CharacterStats capped = Play.Spawn(10f, 4f, 60f).GetComponent<CharacterStats>();
		// Stats are derived on the frame after spawning, so the elite flag set above is already in
		// place.
		Play.Frames(1);
		Assert.Equal(4, plain.level);
		Assert.Equal(2.5f, plain.expValue);
		Assert.Equal(2.5f, plain.GetComponent<EnemyAI>().fullExpValue);
		Assert.Equal(DataManager.PowerLevelCalculator(4f, 4f), plain.powerLevel);
		Assert.InRange(elite.GetComponent<CharacterStats>().level, 5, 7);
		Assert.Equal(60, capped.level);
		Assert.Equal(DataManager.EnemyLevelCap(), capped.statPoints);
		Assert.Equal(DataManager.EnemyStatCap(), capped.enemyPowerLevelBoost);
	}

	[Fact]
	public void TheEnemyStateFollowsDistanceAndItWalksToThePlayer () {
		Play.Boot();
		Play.Stage(1);
		float x = Play.Player.transform.position.x;
		// Distances of 20, 9 and 4 from the player put the three enemies in the idle, aware and
		// battle states; the private flags are read by reflection.
		EnemyAI far = Play.Spawn(x + 20f, 0f).GetComponent<EnemyAI>();
		EnemyAI aware = Play.Spawn(x + 9f, 0f).GetComponent<EnemyAI>();
		EnemyAI near = Play.Spawn(x + 4f, 0f).GetComponent<EnemyAI>();
		Play.Frames(1);
		Assert.True(Play.Field<bool>(far, "idleState"));
		Assert.True(Play.Field<bool>(aware, "awareState"));
		Assert.True(Play.Field<bool>(near, "battleState"));
		float distance = near.TargetDistance();
		// Over ten frames the near enemy must close in by more than half a unit.
		Play.Frames(10);
		Assert.True(near.TargetDistance() < distance - 0.5f);
	}

	[Fact]
	public void ADefeatedEnemyPaysExpCountsTheWaveDownDropsAndGoes () {
		Play.Boot();
		Play.Stage(1);
		AdsController.TriggerReward();
		EnemyAI enemy = Play.Enemy.GetComponent<EnemyAI>();
		// Making it a boss and draining its energy before the kill fixes the exp factors that the
		// next assertion uses.
		enemy.isBoss = true;
		CharacterStats player = Play.Player.GetComponent<CharacterStats>();
		StageWaveObject waves = GameObject.FindWithTag("GameController").GetComponent<StageController>().waveObject;
		Play.Frames(1);
		float exp = player.exp;
		enemy.GetComponent<CharacterStats>().curEnergy = 0f;
		enemy.GetComponent<CharacterStats>().HP_ratio = 0f;
		// Within five frames the kill must set drop. In the exp formula below, the 3 is the boss's
		// 2 times the reward's 1.5, and the values are compared to three decimals.
		Assert.True(Play.Until(() => enemy.drop, frames: 5));
		// 40% at no energy, doubled for a boss, 1.5 times for the reward, times the stage bonus.
		Assert.Equal(exp + 0.4f * enemy.fullExpValue * 3f * StageController.expBonusMultiplier, player.exp, 3);
		// The kill also saves the new exp, leaves the wave with nothing to spawn and drops the
		// enemy from the player's targets. Within 60 frames Unity's null check sees the enemy
		// destroyed, and a power point or crystal is left behind.
		Assert.Equal(player.exp, DataManager.GetStat("Exp"));
		Assert.Equal(0, waves.NumberOfEnemiesToSpawn());
		Assert.DoesNotContain(enemy.transform, player.GetComponent<CharacterTargetting>().targets);
		Assert.True(Play.Until(() => enemy == null, frames: 60));
		Assert.True(GameObject.Find("PowerPoint(Clone)") != null || GameObject.Find("Crystal(Clone)") != null);
	}

	[Fact]
	public void PlayersAndEnemiesTargetEachOtherNearestFirst () {
		Play.Boot();
		Play.Stage(1);
		Vector3 p = Play.Player.transform.position;
		// After two frames the player must list two targets, with the enemy spawned 1.5 units away
		// first, while that enemy lists only the player.
		GameObject near = Play.Spawn(p.x + 1.5f, p.y);
		Play.Frames(2);
		CharacterTargetting targetting = Play.Player.GetComponent<CharacterTargetting>();
		Assert.Equal(2, targetting.targets.Count);
		Assert.Equal(near.transform, targetting.targets[0]);
		Assert.Equal(new[] { Play.Player.transform }, near.GetComponent<CharacterTargetting>().targets);
		// A killed target leaves the player's list within two frames.
		near.GetComponent<CharacterStats>().HP_ratio = 0f;
		Play.Frames(2);
		Assert.Single(targetting.targets);
		Assert.DoesNotContain(near.transform, targetting.targets);

		// A player that starts in the same frame as an enemy, before it, lists it once.
		GameObject player = Object.Instantiate(Resources.Load("Characters/Rice")) as GameObject;
		// The enemy spawns after the new player within the same frame; Single with a predicate
		// fails on no match and on two, so a doubled entry would show.
		GameObject late = Play.Spawn(p.x + 3f, p.y);
		Play.Frames(1);
		Assert.Single(player.GetComponent<CharacterTargetting>().targets, t => t == late.transform);
	}

	[Fact]
	public void SkinsPushTheirValuesAndTheirAnimationEventsReachTheCharacter () {
		Play.Boot();
		((GameObject)Resources.Load("Characters/Rice")).GetComponentInChildren<CharacterSkinController>().formSpeedMultiplier = 0.5f;
		// The loaded prefab's skin is set to 0.5 before Duel starts the stage, yet the player must
		// report 1 for both multipliers and the base form name.
		CharacterActions player = Fight.Duel();
		Assert.Equal(1f, player.formSpeedMultiplier);
		Assert.Equal(1f, player.formMultiplier);
		Assert.Equal("Rice", player.transformationName);
		CharacterStats enemy = Play.Enemy.GetComponent<CharacterStats>();
		float hp = enemy.HP_ratio;
		// Within 15 frames the attack must lower the stunned enemy's HP and then end.
		player.TriggerAttack(player.PrimaryAttack);
		Play.Frames(15);
		Assert.True(enemy.HP_ratio < hp);
		Assert.False(player.attacking);
	}

	[Fact]
	public void AdsShowTheBannerAndAdMobsInterstitialBeforeNativeX () {
		Play.Boot();
		AdsController ads = Play.Ads;
		ads.BannerShow();
		Assert.True(Play.Banner.visible);
		ads.BannerHide();
		Assert.False(Play.Banner.visible);
		// After an AdMob interstitial is requested, the first show uses it; the second, with none
		// requested again, counts as a NativeX show.
		ads.RequestAdmobInterstitial();
		ads.ShowInterstitial();
		Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.shown);
		Assert.Equal(0, NativeXPlugin.shown);
		ads.ShowInterstitial();
		Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.shown);
		Assert.Equal(1, NativeXPlugin.shown);

		// The turn counter counts to 2 and starts again.
		foreach (int turn in new[] { 1, 2, 0 }) {
			ads.IncrementAd();
			Assert.Equal(turn, PlayerPrefs.GetInt("AdTurn"));
		}
	}

	[Fact]
	public void TheRewardVideoGivesTheExpBonusOnceThenEnergy () {
		Play.Boot();
		RewardVideoController video = Object.FindObjectsOfType<RewardVideoController>()[0];
		Assert.True(video.iconExpBonus.activeSelf);
		Assert.False(video.iconPlusEnergy.activeSelf);
		Assert.True(video.playRewardVideoButton.activeSelf);
		// A skipped video must leave the reward inactive.
		Advertisement.result = ShowResult.Skipped;
		video.PlayRewardVideo();
		Assert.False(AdsController.RewardActive());
		Advertisement.result = ShowResult.Finished;
		// The controller's play and a direct ExpBonus request both run, yet the bonus text appears
		// once; the icon then turns to energy, and the button hides while energy is full.
		video.PlayRewardVideo();
		Play.Ads.PlayRewardVideo("ExpBonus");
		Play.Frames(1);
		Assert.True(AdsController.RewardActive());
		Assert.Single(Program.texts, "1.5x Exp Bonus Activated!");
		Assert.True(video.iconPlusEnergy.activeSelf);
		Assert.False(video.playRewardVideoButton.activeSelf);

		// Below full energy the button shows again, and three finished videos from 3 energy bring
		// it to the maximum with a +1 Energy text.
		PlayerPrefs.SetInt("Game Energy", 3);
		Play.Frames(1);
		Assert.True(video.playRewardVideoButton.activeSelf);
		video.OpenFonfirmationWindow();
		Assert.True(video.plusEnergyWindow.activeSelf);
		video.PlayRewardVideo();
		video.PlayRewardVideo();
		video.PlayRewardVideo();
		Play.Frames(1);
		Assert.Equal(DataManager.MaxGameEnergy(), DataManager.GetGameEnergy());
		Assert.Contains("+1 Energy", Program.texts);
	}

	[Fact]
	public void SigningInGivesItsCrystalOncePostsTheHighscoreAndShowsTheLeaderboard () {
		Play.Boot();
		GooglePlayServicesController services = Object.FindObjectsOfType<GooglePlayServicesController>()[0];
		Assert.Equal("World Strongest\nLogin", services.status.text);
		// The highscore of 50 is set before the login so the login can post it; Printed captures
		// the console to check that the leaderboard opened.
		DataManager.SetHighscore(50);
		Assert.Contains("Leaderboard shown", Play.Printed(services.GPGLogin));
		Assert.Equal("World Strongest", services.status.text);
		Assert.Equal(50, PlayGamesPlatform.Instance.scores[GooglePlayServicesController.leaderboardsID]);
		Assert.Equal(3, DataManager.GetCrystalCount());
		// A second login must not add crystals beyond 3, and a later score is posted over the old
		// one.
		services.GPGLogin();
		GooglePlayServicesController.PostScore(60);
		Assert.Equal(3, DataManager.GetCrystalCount());
		Assert.Equal(60, PlayGamesPlatform.Instance.scores[GooglePlayServicesController.leaderboardsID]);
	}

	[Fact]
	public void EscapePausesAndContinueGoesOn () {
		Play.Boot();
		Play.Stage(1);
		// Escape must stop time and hide the hub; closing the pause menu and calling Continue
		// restore both after one frame, and the menu is destroyed.
		Host.Press(KeyCode.Escape);
		Play.Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(GameObject.Find("UI_PlayerHub"));
		UIController button = GameObject.Find("ButtonPause").GetComponent<UIController>();
		GameObject menu = GameObject.Find("Canvas_PauseMenu");
		button.CloseWindow(menu);
		button.Continue();
		Play.Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(GameObject.Find("UI_PlayerHub"));
		Assert.True(menu == null);
	}

	[Fact]
	public void NextLevelRestartAndResetOfTheSave () {
		Play.Boot();
		Play.Stage(1);
		UIController button = GameObject.Find("ButtonPause").GetComponent<UIController>();
		// The clip is cleared so that the battle clip found afterwards must have been set by
		// NextLevel.
		GameObject.FindWithTag("Music").GetComponent<AudioSource>().clip = null;
		button.NextLevel();
		Play.Frames(2);
		// NextLevel selects stage 2, whose enemy has 1 stat point.
		Assert.Equal(2, DataManager.GetSelectedStage());
		Assert.Equal(1f, Play.Enemy.GetComponent<CharacterStats>().statPoints);
		Assert.StartsWith("battle", GameObject.FindWithTag("Music").GetComponent<AudioSource>().clip.name);
		button.Restart();
		Play.Frames(2);
		Assert.Equal("Game", Application.loadedLevelName);
		// Stage 1, the next level and the restart each cost one energy, three in all; ResetGame
		// refills energy and removes the selected stage at once, with no frame in between.
		Assert.Equal(DataManager.MaxGameEnergy() - 3, DataManager.GetGameEnergy());
		button.ResetGame();
		Assert.Equal(DataManager.MaxGameEnergy(), DataManager.GetGameEnergy());
		Assert.False(PlayerPrefs.HasKey("Selected Stage"));
	}

	[Fact]
	public void MenuButtonsShareShowAdsAndPlayMusic () {
		Play.Boot();
		UIController menu = GameObject.Find("UIController").GetComponent<UIController>();
		// The share buttons print their OpenURL calls, which Printed captures.
		string printed = Play.Printed(() => { menu.MenuFacebook(); menu.MenuGoogle(); menu.MenuTwitter(); });
		Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=", printed);
		Assert.Contains("OpenURL https://plus.google.com/share", printed);
		Assert.Contains("OpenURL http://twitter.com/home", printed);
		// The ad, music and window buttons take effect at once, without a frame: one NativeX show,
		// the visible banner, the menu clip and the energy window.
		menu.TriggerInterstitialAd();
		Assert.Equal(1, NativeXPlugin.shown);
		menu.ShowBannerAd();
		Assert.True(Play.Banner.visible);
		menu.PlayMenuMusic();
		Assert.Equal("menu", GameObject.FindWithTag("Music").GetComponent<AudioSource>().clip.name);
		menu.OpenWindow("UI-GetEnergy");
		Assert.NotNull(GameObject.Find("UI-GetEnergy"));
	}
}
