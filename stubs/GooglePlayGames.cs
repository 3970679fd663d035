// Stand-in for the Play Games SDK (GooglePlayGames), a sign-in and leaderboard service: not rebuilt.
// Its user signs in unless the host sets refuseSignIn; scores are kept per leaderboard in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform {
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		public static bool refuseSignIn; // host setting
		public Dictionary<string, long> scores = new Dictionary<string, long>();
		public ILocalUser localUser { get; } = new BasicApi.PlayGamesLocalUser();

		public static void Activate () { Social.Active = Instance; }

		public void ReportScore (long score, string board, Action<bool> callback) {
			bool signedIn = localUser.authenticated;
			if (signedIn && (!scores.ContainsKey(board) || scores[board] < score)) scores[board] = score;
			callback(signedIn);
		}

		public void ShowLeaderboardUI (string board) { Console.WriteLine("Leaderboard shown: " + board); }
	}
}

namespace GooglePlayGames.BasicApi {

	public class PlayGamesLocalUser : ILocalUser {
		public bool authenticated { get; set; }
		public void Authenticate (Action<bool> callback) {
			authenticated = !PlayGamesPlatform.refuseSignIn;
			callback(authenticated);
		}
	}
}

namespace GooglePlayGames.BasicApi.Events {

	/// <summary>The SDK's events namespace, which the scripts import; no event is sent here.</summary>
	class NoEvents { }
}
