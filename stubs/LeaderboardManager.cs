// Stand-in for the game's Google Play Games leaderboard manager and its sign-in service: the local
// player is signed in, the best score is kept while the program runs, and showing it prints it.
using UnityEngine;

public class LeaderboardManager
{
	public static LeaderboardManager Instance = new LeaderboardManager();

	int m_bestScore = 0;

	public void SetScore(int p_score)
	{
		if (p_score > m_bestScore) {
			m_bestScore = p_score;
		}
		Debug.Log("[leaderboard] score sent: " + p_score);
	}

	public void OnShowLeaderBoard()
	{
		Debug.Log("[leaderboard] best score: " + m_bestScore);
	}
}
