/*
 * Keeps one persistent object that activates Google Play Games as the social platform, signs the
 * local user in and stores the sign-in result in isInitilized, then reports scores and opens
 * leaderboards through Unity's Social API.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class PlatformSocial : Singleton<PlatformSocial>
{
    Dictionary<string, string> leaderboardName;

	public bool isInitilized = false;

	public PlatformSocial()
	{
		leaderboardName = new Dictionary<string, string>();
		// Short keys passed to ReportLeaderboard map to these leaderboard ID strings.
		leaderboardName.Add("wc", "LEADERBOARD_WORLDCLASS_ID");
		leaderboardName.Add("fr", "LEADERBOARD_FRIEND_ID");
		leaderboardName.Add("cc", "LEADERBOARD_CHALLENGE_ID");
	}

	void Awake()
	{
		// Only the first instance survives scene loads and starts sign-in; later copies destroy
		// themselves.
		if(instance == null)
		{
			DontDestroyOnLoad(gameObject);
			InitializePlatform();
		}
		else
		{
			Destroy(gameObject);
		}
	}
		
    public void InitializePlatform()
    {
		isInitilized = false;
		PlayGamesPlatform.Activate();
		Login();
    }

	public void Login()
	{
		// Authentication is requested only when the user is not already signed in.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(LoginCallBack);
		}
	}

	// 연결 성공 실패 결과
	private static System.Action<bool> _loginCallBack;

	void LoginCallBack(bool result)
	{
		isInitilized = result;
	}

	public void ReportLeaderboard(string boardName, long score)
	{
		// An unknown boardName makes the dictionary indexer throw KeyNotFoundException.
		Social.ReportScore(score, leaderboardName[boardName], (bool success) =>
			{
			});
	}

	public void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}
		
}
