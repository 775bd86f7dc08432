using UnityEngine;

/// <summary>
/// Every tracking method is an empty static stub, so calls do nothing and need no Instance.
/// </summary>
public class GoogleAnalytics : MonoBehaviour {
	public static GoogleAnalytics Instance;
	// Use this for initialization
	void Start () {
		// Instance stays null until Start runs. A later copy overwrites it, and earlier copies
		// also persist across scene loads.
		DontDestroyOnLoad (this.gameObject);
		Instance = this;
	}
	
	// start game
	public static void AnalyticsStartGame() {
	}

	// play normal game
	public static void AnalyticsPlayNormalGame() {
	}

	// play super game
	public static void AnalyticsPlayTurboGame() {
	}

	// normal get award
	public static void AnalyticsGetAward() {
	}

	// super get award
	public static void AnalyticsGetExtraAward() {
	}

	// get ball down
	public static void AnalyticsGetABall() {
	}

	// normal get extra ball
	public static void AnalyticsNormalGetExtraBall() {
	}

	// super get extra ball
	public static void AnalyticsTurboGetExtraBall() {
	}

	// normal continue game
	public static void AnalyticsNormalContinueGame(int _pauseTime) {
	}

	// super continue game
	public static void AnalyticsTurboContinueGame(int _pauseTime) {
	}

	// normal go again
	public static void AnalyticsNormalGoAgain(int _totalTime) {
	}

	// super go again
	public static void AnalyticsTurboGoAgain(int _totalTime) {
	}

	// normal game over
	public static void AnalyticsNormalGameOver(int _totalTime) {
	}

	// super game over
	public static void AnalyticsTurboGameOver(int _totalTime) {
	}

	// normal get score
	public static void AnalyticsNormalScore(int _score) {
	}

	// super get score
	public static void AnalyticsTurboScore(int _score) {
	}

	// turn from super to normal
	public static void AnalyticsTurnToNarmal() {
	}

	// turn from normal to super
	public static void AnalyticsTurnToTurbo() {
	}

}
