using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoardsManager : MonoBehaviour
{
	static LeaderBoardsManager _instance;

	public string leaderboardAndroidID		 = string.Empty;
	public string leaderboardiOSID = string.Empty;
	
	/// <summary>
	/// Only the first instance becomes Instance and survives scene loads. Instance is null until
	/// some Awake runs.
	/// </summary>
	void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public static LeaderBoardsManager Instance
    {
        get { return _instance; }
    }

	string LeaderboardID
	{
#if UNITY_IOS
		get { return leaderboardiOSID; }
#else
		get { return leaderboardAndroidID; }
#endif
	}

	public void OnAddScoreToLeaderBoard(int score)
    {
        // The callback only logs the result, and a failed report is not retried.
        Social.ReportScore(score, LeaderboardID, success => {
            Debug.LogWarning(success ? "Reported score successfully" : "Failed to report score");
            });
    }
	
	public void OnShowLeaderBoard()
    {
		OnShowLeaderBoard(LeaderboardID, TimeScope.AllTime);
    }
	
	public void OnShowLeaderBoard(TimeScope timeScope)
    {
		OnShowLeaderBoard(LeaderboardID, timeScope);
    }
	
	private void OnShowLeaderBoard(string leaderboardID, TimeScope timeScope)
    {
        Social.Active.ShowLeaderboardUI(leaderboardID, timeScope);
    }
}
