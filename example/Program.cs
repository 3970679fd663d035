// The start: plays the stage given on the command line (default 1) from the menu, as a player would,
// until a result window opens, then prints what the screen showed and the save.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using NativeX.UnityPlugin;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {

	public static List<string> texts = new List<string>();
	public static List<string> windows = new List<string>();
	static HashSet<BattleText> seen = new HashSet<BattleText>();

	public static void Main (string[] args) {
		int stage = args.Length > 0 ? int.Parse(args[0]) : 1;
		Game.Boot();
		Frame();
		Frame();
		Object.FindObjectsOfType<StageSelectionController>().First(button => button.stage == stage).SelectStage();
		for (int frame = 0; frame < 20000 && !windows.Any(w => w.Contains("Stage-") || w == "UI-GetEnergy"); frame++) {
			Frame();
			CloseMovesList();
			Game.Control();
		}
		if (Application.loadedLevelName != "Game")
			Console.WriteLine("Stage " + stage + " was not started.");

		Console.WriteLine("Screen texts: " + string.Join(" | ", texts));
		Console.WriteLine("Windows opened: " + string.Join(", ", windows));
		Console.WriteLine("Interstitials shown: AdMob " + InterstitialAd.shown + ", NativeX " + NativeXPlugin.shown);
		Console.WriteLine("Save: level " + DataManager.GetStat("Level") + ", exp " + DataManager.GetStat("Exp") + ", energy " + DataManager.GetGameEnergy() + "/" + DataManager.MaxGameEnergy()
			+ ", unlocked stages 1" + string.Concat(Enumerable.Range(2, DataManager.StageCap() - 1).Where(DataManager.StageUnlocked).Select(n => ", " + n))
			+ ", highscore " + DataManager.GetHighscore());
	}

	// A first game opens the moves list; its button closes it and goes on.
	public static void CloseMovesList () {
		GameObject movesList = GameObject.Find("UI-MovesList(Clone)");
		if (movesList != null) {
			UIController buttons = Object.FindObjectsOfType<UIController>().First();
			buttons.CloseWindow(movesList);
			buttons.Continue();
		}
	}

	// One frame, then what it put on the screen.
	public static void Frame () {
		Host.Frame(Game.Step);
		foreach (BattleText text in Object.FindObjectsOfType<BattleText>())
			if (seen.Add(text))
				texts.Add(text.GetComponent<Text>().text);
		foreach (string window in Game.Windows)
			if (!windows.Contains(window) && (GameObject.Find(window + "(Clone)") != null || GameObject.Find(window) != null))
				windows.Add(window);
	}
}
