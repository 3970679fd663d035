// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): calls go to the
// active platform; until a platform such as Play Games is activated, sign-in fails.
using System;

namespace UnityEngine.SocialPlatforms {

	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
	}

	class NoPlatform : ISocialPlatform, ILocalUser {
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }
		public void Authenticate (Action<bool> callback) { callback(false); }
		public void ReportScore (long score, string board, Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine {

	public static class Social {
		public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.NoPlatform();
		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}
