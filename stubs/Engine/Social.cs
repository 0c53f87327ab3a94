// Stand-in for the leaderboard service behind the engine's Social API (not the service): it keeps
// each board's best reported score for this run and prints the boards when they are shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		static LocalUser user = new LocalUser();
		static SortedDictionary<string, long> boards = new SortedDictionary<string, long>();

		internal static void Reset()
		{
			user = new LocalUser();
			boards = new SortedDictionary<string, long>();
		}

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Runtime.Log("leaderboard report: " + board + " " + score);
			long best;
			if (!boards.TryGetValue(board, out best) || score > best) boards[board] = score;
			callback(user.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			Runtime.Log("leaderboards shown:");
			foreach (KeyValuePair<string, long> pair in boards) Runtime.Log("  " + pair.Key + ": " + pair.Value);
		}
	}
}
