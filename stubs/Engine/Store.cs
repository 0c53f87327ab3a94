// Stand-in for the app store's purchases (not the store): a purchase answers unpaid (refused),
// always, unless a test's own call sets `pays`; no start, setting or key sets it.
using System;

namespace UnityEngine.Purchasing
{
	public static class Store
	{
		public static bool pays;

		internal static void Reset() { pays = false; }

		public static void Buy(string product, Action<bool> result)
		{
			Runtime.Log("store: buy " + product + (pays ? " paid" : " refused, unpaid"));
			result(pays);
		}
	}
}
