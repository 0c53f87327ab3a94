using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;

// Receives the leaderboard and no-ads messages that StartScript sends to the main camera and hands
// them to the platform's leaderboard service and store.
[System.Serializable]
public class ServiceScript : MonoBehaviour
{
	public string endlessboard = "endless";
	public string starboard = "stars";
	public string noadsproduct = "noads";

	public void Start () {
		Social.localUser.Authenticate (success => print ("signed in: " + success));
	}

	public void ShowLeaderboardUIopen (int id) {
		Social.ShowLeaderboardUI ();
	}

	public void ShowStarLeaderboardUIopen (int id) {
		Social.ShowLeaderboardUI ();
	}

	// s is the new endless record in seconds.
	public void UpdateLeaderboard (int s) {
		Social.ReportScore (s, endlessboard, success => {});
	}

	public void UpdateStarLeaderboard (int stars) {
		Social.ReportScore (stars, starboard, success => {});
	}

	// A purchase is kept where InitAds reads it, and StartScript hides the button and the
	// interstitial through UpdateAds.
	public void BuyNoAds () {
		Store.Buy (noadsproduct, paid => {
			if (!paid) return;
			PlayerPrefs.SetInt ("NoAds", 1);
			SendMessage ("UpdateAds");
		});
	}
}
