using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in. Results go to the callback fields, which the callers set and clear; a
/// successful login gives OnUserInfo the player's name and picture url, then OnLoginIn.
/// </summary>
public class FacebookManager : SingletonMonoBehaviour<FacebookManager>
{
    public class UserInfo
    {
        public string name;
        public string image;
    }

    public Action<bool> OnInit = null;
    public Action<bool> OnLoginIn = null;
    public Action<bool, UserInfo> OnUserInfo = null;

    //-----------------------------------------------------------------------
    public override void Init()
    {
        FB.Init(() =>
        {
            if (OnInit != null)
            {
                OnInit(FB.IsInitialized);
            }
        });
    }

    //-----------------------------------------------------------------------
    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, (result) =>
        {
            bool success = string.IsNullOrEmpty(result.Error) && result.Cancelled == false;
            if (success)
            {
                // The name and picture come first, so the login's handlers show them.
                RequestUserInfo(() => ReportLogin(true));
            }
            else
            {
                ReportLogin(false);
            }
        });
    }

    /// <summary>
    /// The login has ended either way: the loading panel its callers showed goes.
    /// </summary>
    private void ReportLogin(bool success)
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.StopLoading();
        if (OnLoginIn != null)
        {
            OnLoginIn(success);
        }
    }

    //-----------------------------------------------------------------------
    private void RequestUserInfo(Action done)
    {
        FB.API("me?fields=name,picture", HttpMethod.GET, (result) =>
        {
            bool success = string.IsNullOrEmpty(result.Error);
            UserInfo info = new UserInfo();
            if (success)
            {
                object value;
                if (result.ResultDictionary.TryGetValue("name", out value))
                {
                    info.name = value as string;
                }
                // picture is {"data": {"url": ...}}.
                var picture = result.ResultDictionary.TryGetValue("picture", out value) ? value as IDictionary<string, object> : null;
                var data = picture != null && picture.TryGetValue("data", out value) ? value as IDictionary<string, object> : null;
                if (data != null && data.TryGetValue("url", out value))
                {
                    info.image = value as string;
                }
            }
            if (OnUserInfo != null)
            {
                OnUserInfo(success, info);
            }
            done();
        });
    }
}
