/*
 * Shared helpers that set up and drive each test. Boot wipes the save, resets the ad, sign-in and
 * recorder statics, fixes the random seed and boots the game. The other helpers run frames, find
 * stage buttons and the player, enemy and ad objects, read private fields, capture console output
 * and spawn enemies. All of them touch the same global state, so each test calls Boot first and
 * tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using NativeX.UnityPlugin;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start's scenes and prefabs as the player would, with a fresh save.</summary>
static class Play {

	/// <summary>
	/// Everything is reset before Game.Boot, and two frames let the first scene start; the fixed
	/// seed makes random rolls repeat from run to run.
	/// </summary>
	public static void Boot () {
		PlayerPrefs.DeleteAll();
		InterstitialAd.shown = 0;
		NativeXPlugin.shown = 0;
		Advertisement.isInitialized = false;
		Advertisement.result = ShowResult.Finished;
		PlayGamesPlatform.refuseSignIn = false;
		((PlayGamesLocalUser)PlayGamesPlatform.Instance.localUser).authenticated = false;
		PlayGamesPlatform.Instance.scores.Clear();
		Program.texts.Clear();
		Program.windows.Clear();
		UnityEngine.Random.seed = 7;
		Game.Boot();
		Frames(2);
	}

	public static void Frames (int count) {
		for (int i = 0; i < count; i++)
			Program.Frame();
	}

	// Frames until done, with the player's controls or with every enemy struck down.
	public static bool Until (Func<bool> done, bool control = false, bool kill = false, int frames = 6000) {
		// done is checked before every frame, so a condition that is already true runs no frame;
		// the result is the last check, false if frames ran out.
		for (int i = 0; i < frames && !done(); i++) {
			if (control)
				Game.Control();
			if (kill)
				foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
					enemy.GetComponent<CharacterStats>().HP_ratio = 0f;
			Program.Frame();
		}
		return done();
	}

	public static StageSelectionController Button (int stage) {
		// First throws when no button in the loaded scene has that stage number.
		return Object.FindObjectsOfType<StageSelectionController>().First(b => b.stage == stage);
	}

	// Picks the stage in the menu; it loads, its first wave spawns and the moves list closes.
	public static void Stage (int stage) {
		Button(stage).SelectStage();
		Frames(2);
		Program.CloseMovesList();
	}

	/// <summary>
	/// FindWithTag returns a single object, so with several enemies alive Enemy gives only one of
	/// them.
	/// </summary>
	public static GameObject Player { get { return GameObject.FindWithTag("Player"); } }
	public static GameObject Enemy { get { return GameObject.FindWithTag("Enemy"); } }

	public static AdsController Ads { get { return GameObject.Find("AdsController").GetComponent<AdsController>(); } }
	public static BannerView Banner { get { return Field<BannerView>(Ads, "banner"); } }

	public static T Field<T> (object o, string name) {
		// An unknown name makes GetField return null and the call throw; T must match the field's
		// type for the cast.
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	public static string Printed (Action action) {
		TextWriter before = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		// The finally block puts the old console writer back even when the action throws.
		try { action(); }
		finally { Console.SetOut(before); }
		return printed.ToString();
	}

	public static GameObject Spawn (float x, float y, float statPoints = 0f) {
		// The stat points are set before any frame runs, so the enemy's level is derived from them
		// on the next frame.
		GameObject enemy = Object.Instantiate(Resources.Load("Characters/Enemy")) as GameObject;
		enemy.transform.position = new Vector3(x, y, 0f);
		enemy.GetComponent<CharacterStats>().statPoints = statPoints;
		return enemy;
	}
}
