using UnityEngine;

/// <summary>
/// The platform's leaderboard, for a signed-in player.
/// </summary>
public class Leaderboard : MonoBehaviour
{
	public static Leaderboard instance;

	/// <summary>
	/// The board's id.
	/// </summary>
	public string score_record = "score_record";

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Shows the board; a player not signed in is asked to sign in, and a failed sign-in shows
	/// RankInfo's toast.
	/// </summary>
	public void showLeaderboard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
			return;
		}
		Social.localUser.Authenticate(success =>
		{
			if (success)
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				RankInfo.instance.Show();
			}
		});
	}

	public void reportScore(int score, string board)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(score, board, success => { });
		}
	}
}
