// The engine's part of the start: the scenes and prefabs that Unity would load from its assets, built in
// code, with blank placeholders for windows, pick-ups, sounds and art; and the player's controls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scenes, prefabs and lasting objects the run needs, and drives the player each
/// frame; Program calls Boot once, then Control after every frame.
/// </summary>
public static class Game {

	/// <summary>
	/// Program.Frame hands this to Host.Frame, so every Update sees a deltaTime of about 0.033
	/// seconds.
	/// </summary>
	public const float Step = 1f / 30f; // one frame's time
	/// <summary>
	/// Program.Frame checks each of these names, with or without the "(Clone)" suffix, to record
	/// which windows have opened; each is registered as a prefab under "UI/".
	/// </summary>
	public static readonly string[] Windows = { "UI-MovesList", "UI-Stage-Complete", "UI-Stage-Complete-E", "UI-Stage-Complete-Final", "UI-Stage-Failed", "UI-Stage-Failed-E", "Canvas_PauseMenu", "UI-GetEnergy" };
	/// <summary>
	/// These are the names CharacterActions passes to Sfx.PlaySoundEffect, such as "sfx-power-up"
	/// and "sfx-transformation", and each is registered under "Sfx/".
	/// </summary>
	static readonly string[] Sounds = { "sfx-level-up", "sfx-footstep", "sfx-power-up", "sfx-power-dash", "sfx-transformation", "sfx-punch", "sfx-blast" };

	/// <summary>
	/// Registers the scenes and prefabs, builds the objects that live across loads and loads the menu.
	/// </summary>
	public static void Boot () {
		Host.Reset();
		// Each scene is given the method that builds its objects; nothing is built until that
		// scene loads.
		Host.AddScene("Menu", BuildMenu);
		Host.AddScene("Game", BuildGame);
		foreach (string window in Windows)
			Resources.Add("UI/" + window, new GameObject(window));
		Resources.Add("Bonuses/Crystal", new GameObject("Crystal"));
		Resources.Add("Bonuses/PowerPoint", new GameObject("PowerPoint"));
		foreach (string sound in Sounds)
			Resources.Add("Sfx/" + sound, new AudioClip { name = sound });
		Resources.Add("UI/UI_PlayerHub", Hub());
		Resources.Add("Characters/Rice", Character("Rice", "Player"));
		// The enemy prefab is kept in a local so every stage's waves can refer to the same object.
		GameObject enemy = Character("Enemy", "Enemy");
		Resources.Add("Characters/Enemy", enemy);
		for (int stage = 1; stage <= DataManager.StageCap(); stage++)
			Resources.Add("Stages/Tier-" + (stage - 1) / 3 + "/stage-" + stage, Stage(stage, enemy));
		for (int i = 1; i <= 3; i++) {
			LocationLogic location = new GameObject("Wastelands_" + i).AddComponent<LocationLogic>();
			// Location i earns 10·i currency and an exp bonus of 1 + 0.25·(i - 1), so 1, 1.25 and
			// 1.5; only the third is a sky location.
			location.currencyBonus = 10 * i;
			location.expBonus = 1f + 0.25f * (i - 1);
			location.skyLocation = i == 3;
			Resources.Add("Locations/Wastelands_" + i, location.gameObject);
		}

		AdsController ads = new GameObject("AdsController").AddComponent<AdsController>();
		ads.admobInterstitialID = "admob-interstitial";
		ads.admobBannerID = "admob-banner";
		ads.UnityAdsID = "unity-ads";
		GameObject music = new GameObject("Music") { tag = "Music" };
		music.AddComponent<AudioSource>();
		GameMusicController tracks = music.AddComponent<GameMusicController>();
		tracks.battleMusic1 = new AudioClip { name = "battle-1" };
		tracks.battleMusic2 = new AudioClip { name = "battle-2" };
		tracks.battleMusic3 = new AudioClip { name = "battle-3" };
		tracks.mainManu = new AudioClip { name = "menu" };
		new GameObject("InitGameData").AddComponent<InitGameData>();
		// Loading the menu comes last, after every scene and prefab above is registered.
		Application.LoadLevel("Menu");
	}

	static void BuildMenu () {
		GameObject selection = new GameObject("UI-StageSelection");
		for (int stage = 1; stage <= DataManager.StageCap(); stage++) {
			// Each stage button gets a child Text and a Lock image, and the same tier formula as
			// the stage prefab paths, so the two agree.
			GameObject button = Child(selection, "Stage " + stage);
			Child(button, "Text").AddComponent<Text>();
			StageSelectionController select = button.AddComponent<StageSelectionController>();
			select.stage = stage;
			select.tier = (stage - 1) / 3;
			select.lockIcon = Child(button, "Lock").AddComponent<Image>();
		}
		GameObject services = new GameObject("GooglePlayServices");
		services.AddComponent<GooglePlayServicesController>().status = Child(services, "Status").AddComponent<Text>();
		GameObject video = new GameObject("RewardVideo");
		RewardVideoController reward = video.AddComponent<RewardVideoController>();
		reward.playRewardVideoButton = Child(video, "PlayRewardVideo");
		reward.iconExpBonus = Child(video, "IconExpBonus");
		reward.iconPlusEnergy = Child(video, "IconPlusEnergy");
		reward.expBonusWindow = Child(video, "ExpBonusWindow");
		reward.plusEnergyWindow = Child(video, "PlusEnergyWindow");
		// Both reward windows start hidden.
		reward.expBonusWindow.SetActive(false);
		reward.plusEnergyWindow.SetActive(false);
		new GameObject("UIController").AddComponent<UIController>();
	}

	static void BuildGame () {
		GameObject controller = new GameObject("StageController") { tag = "GameController" };
		StageController stage = controller.AddComponent<StageController>();
		// Enemies spawn at (8, 0), (8, 5) and (-8, 5), and the player at (-6, 0), on the left.
		stage.spawnPoints = new[] { Place(controller, "Spawn 1", 8f, 0f), Place(controller, "Spawn 2", 8f, 5f), Place(controller, "Spawn 3", -8f, 5f) };
		stage.playerSpawnPoint = Place(controller, "Player Spawn", -6f, 0f);
		// Sky at y 12, floor at y 0 and walls at x ±15, each with a Collider.
		stage.sky = Wall(controller, "Sky", 0f, 12f);
		stage.floor = Wall(controller, "Floor", 0f, 0f);
		stage.wallLeft = Wall(controller, "Wall Left", -15f, 0f);
		stage.wallRight = Wall(controller, "Wall Right", 15f, 0f);
		new GameObject("UI_Player_Controls");
		new GameObject("ButtonPause").AddComponent<UIController>();
	}

	static GameObject Hub () {
		GameObject hub = new GameObject("UI_PlayerHub");
		PlayerHubController parts = hub.AddComponent<PlayerHubController>();
		parts.ScreenHP = Child(hub, "ScreenHP").AddComponent<Image>();
		parts.ScreenEN = Child(hub, "ScreenEN").AddComponent<Image>();
		parts.ScreenExp = Child(hub, "ScreenExp").AddComponent<Image>();
		parts.ScreenHP_Percentage = Child(hub, "ScreenHP_Percentage").AddComponent<Text>();
		parts.textPowerLevel = Child(hub, "PowerLevel").AddComponent<Text>();
		parts.textExp = Child(hub, "Exp").AddComponent<Text>();
		parts.textTransformationName = Child(hub, "TransformationName").AddComponent<Text>();
		parts.enemyHub = Child(hub, "EnemyHub");
		// The enemy's bars and texts are children of enemyHub rather than of the hub itself.
		parts.enemyHP = Child(parts.enemyHub, "EnemyHP").AddComponent<Image>();
		parts.enemyEN = Child(parts.enemyHub, "EnemyEN").AddComponent<Image>();
		parts.enemyHP_Percentage = Child(parts.enemyHub, "EnemyHP_Percentage").AddComponent<Text>();
		parts.enemyPL = Child(parts.enemyHub, "EnemyPL").AddComponent<Text>();
		parts.enemyTransformationName = Child(parts.enemyHub, "EnemyTransformationName").AddComponent<Text>();
		parts.highscore = Child(hub, "Highscore");
		// The highscore element starts hidden.
		parts.highscore.SetActive(false);
		return hub;
	}

	/// <summary>
	/// A fighter: the player's carries CharacterActions, an enemy's EnemyAI (which brings the rest).
	/// </summary>
	static GameObject Character (string name, string tag) {
		GameObject character = new GameObject(name) { tag = tag };
		if (tag == "Player") {
			character.AddComponent<CharacterController>();
			character.AddComponent<CharacterStats>();
			character.AddComponent<CharacterTargetting>();
			character.AddComponent<CharacterActions>();
		}
		else {
			character.AddComponent<EnemyAI>();
		}
		character.GetComponent<CharacterController>().radius = 1.5f;
		// The base skin starts active and the "Super" form inactive;
		// CharacterActions.InitCharacter takes the active child skin as the base and any other as
		// the form. The form needs level 1 and doubles both multipliers.
		Skin(character, name, 0, 1f).SetActive(true);
		Skin(character, "Super " + name, 1, 2f).SetActive(false);
		return character;
	}

	static GameObject Skin (GameObject character, string name, int requirement, float multiplier) {
		GameObject skin = Child(character, name);
		CharacterSkinController look = skin.AddComponent<CharacterSkinController>();
		look.transformationName = name;
		look.requirement = requirement;
		look.formMultiplier = multiplier;
		look.formSpeedMultiplier = multiplier;
		look.formCost = 10f;
		look.PrimaryAttack = "Punch";
		look.SecondaryAttack = "Kick";
		look.PrimaryBlast = "Ki Blast";
		look.SecondaryBlast = "Big Bang";
		// The blast pivot sits half a unit forward and one unit up from the skin; ReleaseBlast
		// starts a blast from there.
		look.blastPivot = Place(skin, "Blast Pivot", 0.5f, 1f);
		look.powerAura = Child(skin, "Power Aura").transform;
		Animator animator = skin.AddComponent<Animator>();
		// Each clip event names a CharacterActions method and its argument at a time in seconds. A
		// punch lands at 0.2 s of 0.4 s. A kick steps in at speed 2 for 0.2 s and lands at 0.3 s.
		// Ki Blast faces the target before it fires.
		animator.AddClip("Punch", 0.4f, (0.2f, "AttackHit", null), (0.2f, "TriggerSfx", "sfx-punch"));
		animator.AddClip("Kick", 0.5f, (0f, "SetStepInSpeed", 2f), (0f, "TriggerStepIn", 0.2f), (0.3f, "AttackHit", null));
		animator.AddClip("Ki Blast", 0.5f, (0f, "OrientTarget", null), (0.1f, "InitBlastType", "Ki Blast"), (0.3f, "ReleaseBlast", null));
		animator.AddClip("Big Bang", 0.8f, (0.2f, "InitBlastType", "Big Bang"), (0.5f, "ReleaseBlast", null), (0.5f, "TriggerSfx", "sfx-blast"));
		return skin;
	}

	// Stage n has two waves of enemies of level n - 1; each tier holds three stages.
	static GameObject Stage (int number, GameObject enemy) {
		StageWaveObject stage = new GameObject("stage-" + number).AddComponent<StageWaveObject>();
		stage.waves = new[] {
			new StageWaveObject.Wave { enemy = enemy, count = 1, level = number - 1 },
			new StageWaveObject.Wave { enemy = enemy, count = 2, level = number - 1 }
		};
		// Stages 3 and 6 end their tiers.
		stage.endOfTier = number % 3 == 0;
		return stage.gameObject;
	}

	static GameObject Child (GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static Transform Place (GameObject parent, string name, float x, float y) {
		Transform place = Child(parent, name).transform;
		place.position = new Vector3(x, y, 0f);
		return place;
	}

	static GameObject Wall (GameObject parent, string name, float x, float y) {
		Transform wall = Place(parent, name, x, y);
		// The Collider is added without setting a size or shape.
		wall.gameObject.AddComponent<Collider>();
		return wall.gameObject;
	}

	/// <summary>
	/// The player's controls for one frame: power up while no enemy is near, else go to the nearest
	/// and attack in range.
	/// </summary>
	public static void Control () {
		GameObject player = GameObject.FindWithTag("Player");
		if (player == null)
			return;
		CharacterActions actions = player.GetComponent<CharacterActions>();
		// With no target TargetDistance is infinite, so near is false and the player only powers
		// up.
		bool near = actions.TargetDistance() < 8f;
		// Powering up happens only when no enemy is near and energy is below its maximum. In that
		// case moving is false, so playerMove stays zero, which PowerUpLogic needs.
		actions.poweringUp = !near && player.GetComponent<CharacterStats>().curEnergy < player.GetComponent<CharacterStats>().energy;
		actions.inputX = actions.TargetDirection().x;
		actions.inputY = actions.TargetDirection().y;
		// With the default attackDistance of 2, the player closes in until within 1.5 and then
		// stops to attack. Stopping inside the range of 2 lets AttackHit reach the target.
		actions.moving = near && actions.TargetDistance() > actions.attackDistance * 0.75f;
		// The attacks alternate: combo 0 plays the primary attack and the increment makes the next
		// one secondary. TriggerAttack ignores calls while an attack is still playing, so calling
		// this every frame does no harm.
		if (near && !actions.moving)
			actions.TriggerAttack(actions.combo % 2 == 0 ? actions.PrimaryAttack : actions.SecondaryAttack);
	}
}
