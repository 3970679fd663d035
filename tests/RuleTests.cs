/*
 * Checks single rules beneath the gameplay scenarios: the window a finished stage opens, the
 * limits on energy, melee hits and blocking, blasts, teleports, powering up and a refused sign-in.
 * Fight.Duel gives the combat tests a stage with the enemy held 1.5 units to the player's right
 * under a long stun. Each test starts from Play.Boot except the energy test, which only wipes the
 * save.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>A stage whose enemy stands stunned beside the player.</summary>
static class Fight {

	/// <summary>
	/// The long stun holds the enemy beside the player; one frame then applies its new position
	/// before the player's actions are returned.
	/// </summary>
	public static CharacterActions Duel () {
		Play.Stage(1);
		Play.Enemy.transform.position = Play.Player.transform.position + Vector3.right * 1.5f;
		Play.Enemy.GetComponent<EnemyAI>().TriggerStun(100f);
		Play.Frames(1);
		return Play.Player.GetComponent<CharacterActions>();
	}
}

/// <summary>The rules, branches and error paths that the gameplay rests on.</summary>
public class RuleTests {

	/// <summary>
	/// Play.Stage spends one energy, so 1 leaves 0 and the -E window and 5 leaves 4. Stage 6 opens
	/// the Final window, stage 1 reports tier 0 and stages 3 and 6 tier 1, and every row unlocks
	/// the next stage, 7 after 6.
	/// </summary>
	[Theory]
	[InlineData(1, 1, "UI-Stage-Complete-E", 0)]
	[InlineData(3, 5, "UI-Stage-Complete", 1)]
	[InlineData(6, 5, "UI-Stage-Complete-Final", 1)]
	public void TheCompleteWindowFollowsEnergyAndTheLastStage (int stage, int energy, string window, int tier) {
		Play.Boot();
		PlayerPrefs.SetInt("Game Energy", energy);
		// The stage is unlocked and the menu reloaded so that its button exists when Play.Stage
		// looks it up.
		PlayerPrefs.SetInt("Stage " + stage + " Unlocked", 1);
		Application.LoadLevel("Menu");
		Play.Frames(2);
		Play.Stage(stage);
		// With kill set, every enemy's HP is zeroed each frame until a stage window opens.
		Assert.True(Play.Until(() => Program.windows.Any(w => w.StartsWith("UI-Stage-")), kill: true));
		Assert.Equal(new[] { window }, Program.windows.Where(w => w.StartsWith("UI-Stage-")));
		Assert.Equal(tier, DataManager.GetStageTier());
		Assert.True(DataManager.StageUnlocked(stage + 1));
	}

	[Fact]
	public void GameEnergyStaysBetweenZeroAndFull () {
		// An empty save reads as full energy, and adding one at full stays at full.
		PlayerPrefs.DeleteAll();
		Assert.Equal(DataManager.MaxGameEnergy(), DataManager.GetGameEnergy());
		DataManager.AddEnergy(1);
		Assert.Equal(DataManager.MaxGameEnergy(), DataManager.GetGameEnergy());
		// The loop runs MaxGameEnergy() + 1 times, one more than full, so the last call meets zero
		// energy and must leave it at 0.
		for (int i = 0; i <= DataManager.MaxGameEnergy(); i++)
			DataManager.ConsumeGameEnergy();
		Assert.Equal(0, DataManager.GetGameEnergy());
	}

	[Fact]
	public void AHitLowersHpLessWhenBlockedAndStunsUnlessBlocked () {
		Play.Boot();
		CharacterActions player = Fight.Duel();
		CharacterActions enemy = Play.Enemy.GetComponent<CharacterActions>();
		CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
		// Duel left the enemy stunned, so both flags are cleared to let this hit show its own
		// stun.
		enemy.stunned = false;
		enemy.blocking = false;
		float hp = enemyStats.HP_ratio;
		player.AttackHit();
		float unblocked = hp - enemyStats.HP_ratio;
		Assert.True(unblocked > 0f);
		Assert.True(enemy.stunned);

		// A blocked hit takes a quarter of the unblocked loss and doesn't stun: after an unblocked
		// loss of 0.2 it takes 0.05, compared to four decimals.
		enemy.stunned = false;
		enemy.blocking = true;
		player.AttackHit();
		Assert.Equal(unblocked * 0.25f, hp - unblocked - enemyStats.HP_ratio, 4);
		Assert.False(enemy.stunned);

		// Out of reach, nothing is hit.
		enemy.transform.position += Vector3.right * 5f;
		// Moved from 1.5 to 6.5 units away, the enemy is out of reach.
		hp = enemyStats.HP_ratio;
		player.AttackHit();
		Assert.Equal(hp, enemyStats.HP_ratio);
	}

	[Fact]
	public void ABlastCostsEnergyAndHitsUnlessTheTargetTeleported () {
		Play.Boot();
		CharacterActions player = Fight.Duel();
		CharacterStats playerStats = player.GetComponent<CharacterStats>();
		EnemyAI enemy = Play.Enemy.GetComponent<EnemyAI>();
		CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
		// The primary blast takes energy from 100 to 80, a cost of 20, and the HP loss is checked
		// once the enemy's energy attack clears.
		playerStats.curEnergy = 100f;
		float hp = enemyStats.HP_ratio;
		player.TriggerBlast(player.PrimaryBlast);
		Assert.True(Play.Until(() => enemy.enemyEnergyAttack != null, frames: 30));
		Assert.Equal(80f, playerStats.curEnergy);
		Assert.True(Play.Until(() => enemy.enemyEnergyAttack == null, frames: 30));
		Assert.True(enemyStats.HP_ratio < hp);

		// The next blast starts only after blasting ends; moving the enemy 5 units while the
		// secondary blast is set on it leaves its HP unchanged.
		Assert.True(Play.Until(() => !player.blasting, frames: 30));
		player.TriggerBlast(player.SecondaryBlast);
		Assert.True(Play.Until(() => enemy.enemyEnergyAttack != null, frames: 30));
		enemy.transform.position += Vector3.right * 5f;
		hp = enemyStats.HP_ratio;
		Assert.True(Play.Until(() => enemy.enemyEnergyAttack == null, frames: 30));
		Assert.Equal(hp, enemyStats.HP_ratio);

		// Without the energy there is no blast.
		Assert.True(Play.Until(() => !player.blasting, frames: 30));
		// 10 energy is below the 20 the primary blast took, so the blast doesn't start.
		playerStats.curEnergy = 10f;
		player.TriggerBlast(player.PrimaryBlast);
		Assert.False(player.blasting);
	}

	[Fact]
	public void ATeleportCostsEnergyAndLandsOnTheTargetsOtherSide () {
		Play.Boot();
		CharacterActions player = Fight.Duel();
		CharacterStats stats = player.GetComponent<CharacterStats>();
		// The teleport takes 50 to 40, a cost of 10, clears the stun and lands past the enemy's x;
		// with 5 energy, neither energy nor position changes.
		stats.curEnergy = 50f;
		player.TriggerStun(1f);
		player.TriggerTeleport();
		Play.Frames(1);
		Assert.Equal(40f, stats.curEnergy);
		Assert.False(player.stunned);
		Assert.True(player.transform.position.x > Play.Enemy.transform.position.x);

		stats.curEnergy = 5f;
		Vector3 before = player.transform.position;
		player.TriggerTeleport();
		Play.Frames(1);
		Assert.Equal(5f, stats.curEnergy);
		Assert.Equal(before, player.transform.position);
	}

	[Fact]
	public void PoweringUpFillsEnergyIntoAFormThatDrainsAndEnds () {
		Play.Boot();
		CharacterActions player = Fight.Duel();
		PlayerHubController hub = GameObject.Find("UI_PlayerHub").GetComponent<PlayerHubController>();
		// While powering up, energy fills to 100 and the form starts within 300 frames; three
		// frames later the hub shows Super Rice, with multiplier 2 and the aura on.
		player.poweringUp = true;
		Assert.True(Play.Until(() => player.transformed, frames: 300));
		Assert.Equal(100f, player.GetComponent<CharacterStats>().curEnergy);
		player.poweringUp = false;
		Play.Frames(3);
		Assert.Equal("Super Rice", hub.textTransformationName.text);
		Assert.Equal(2f, player.formMultiplier);
		Assert.True(player.powerAura.gameObject.activeSelf);

		// The form must end within 900 frames on its own, with the hub, multiplier and energy
		// showing the drain.
		Assert.True(Play.Until(() => !player.transformed, frames: 900));
		Play.Frames(3);
		Assert.Equal("Rice", hub.textTransformationName.text);
		Assert.Equal(1f, player.formMultiplier);
		Assert.True(player.GetComponent<CharacterStats>().curEnergy < 100f);
	}

	[Fact]
	public void ARefusedSignInSaysSoAndPostsNothing () {
		Play.Boot();
		// Refusing the sign-in leaves the failure text, no crystals and no posted scores.
		PlayGamesPlatform.refuseSignIn = true;
		GooglePlayServicesController services = Object.FindObjectsOfType<GooglePlayServicesController>()[0];
		services.GPGLogin();
		Assert.Equal("Login Failed", services.status.text);
		GooglePlayServicesController.PostScore(60);
		Assert.Equal(0, DataManager.GetCrystalCount());
		Assert.Empty(PlayGamesPlatform.Instance.scores);
	}
}
