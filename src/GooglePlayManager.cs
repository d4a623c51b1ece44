using System;
using UnityEngine;

/// <summary>
/// Google Play Games through the engine's Social API: sign-in, achievements and leaderboards.
/// </summary>
public class GooglePlayManager : SingletonMonoBehaviour<GooglePlayManager>
{
    /// <summary>
    /// Gets the result of every sign-in, so a first sign-in from the lobby is recorded too.
    /// </summary>
    public Action<bool> OnLogin = null;

    public bool IsAuth
    {
        get { return Social.localUser.authenticated; }
    }

    //-----------------------------------------------------------------------
    public void Login()
    {
        Login(null);
    }

    //-----------------------------------------------------------------------
    public void Login(Action<bool> onResult)
    {
        Social.localUser.Authenticate((success) =>
        {
            if (OnLogin != null)
            {
                OnLogin(success);
            }
            if (onResult != null)
            {
                onResult(success);
            }
        });
    }

    //-----------------------------------------------------------------------
    public string GetUserName()
    {
        return Social.localUser.userName;
    }

    /// <summary>
    /// The service gives the player's picture as a texture, not a url, and this build has no
    /// image service to host it, so there is no url.
    /// </summary>
    public string GetUserImageUrl()
    {
        return "";
    }

    //-----------------------------------------------------------------------
    public void ReportProgress(string achievementId)
    {
        Social.ReportProgress(achievementId, 100.0, null);
    }

    //-----------------------------------------------------------------------
    public void ReportScore(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, null);
    }

    //-----------------------------------------------------------------------
    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    //-----------------------------------------------------------------------
    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }
}
