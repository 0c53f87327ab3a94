// Stand-in for the Unity ad service (not the service): every ad shown is printed; a shown ad
// answers Finished unless a test's own call sets another answer.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;
		public static ShowResult answer = ShowResult.Finished;

		internal static void Reset()
		{
			initialized = false;
			answer = ShowResult.Finished;
		}

		public static void Initialize(string gameId, bool testMode) { initialized = true; }

		public static bool IsReady(string zone) { return initialized; }

		public static void Show(string zone) { Show(zone, null); }

		public static void Show(string zone, ShowOptions options)
		{
			Runtime.Log("ad: " + zone);
			if (options != null && options.resultCallback != null) options.resultCallback(answer);
		}
	}
}

