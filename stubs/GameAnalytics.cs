// Stand-in for GameAnalytics (GA): analytics is not rebuilt; a design event is logged.
using UnityEngine;

public static class GA {
	public static class API {
		public static class Design {
			public static void NewEvent(string eventName) { Debug.Log("GA design event " + eventName); }
		}
	}
}
