/*
 * Runs the title screen. It shows a login button unless the saved user is already flagged as
 * logged in, then, after a short delay, sets the FacebookManager callbacks and initialises it. A
 * successful init either reveals the button or logs a returning user in again automatically. The
 * first successful login sets the flag, saves, and moves to the lobby, while the start button goes
 * to the lobby with no login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIntro : UIView
{
	public Button facebook;
	public Text gameStart;

    public override void ShowView()
    {
        gameObject.SetActive(true);
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (user.pluginInfo.isFacebookLogin == true)
        {
            facebook.gameObject.SetActive(false);
        }
        else
        {
            facebook.gameObject.SetActive(true);
        }
        // The 0.1 s delay runs before setup; callbacks are assigned before Init so its result
        // reaches OnInit.
        StartCoroutine(CoLoginFacebook());
    }

    private IEnumerator CoLoginFacebook()
    {
        yield return new WaitForSeconds(0.1f);
        SingletonMonoBehaviour<FacebookManager>.Instance.OnInit = OnInit;
        SingletonMonoBehaviour<FacebookManager>.Instance.OnLoginIn = OnLoginIn;
        SingletonMonoBehaviour<FacebookManager>.Instance.Init();
        yield return null;
    }

    public override void HideView()
    {
        this.gameObject.SetActive(false);
    }

    public void OnFacebookLogin()
    {
        // Shows the loading screen, then sets OnLoginIn again before calling Login.
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowLoading();
        SingletonMonoBehaviour<FacebookManager>.Instance.OnLoginIn = OnLoginIn;
        SingletonMonoBehaviour<FacebookManager>.Instance.Login();
	}

	public void OnGameStartClick()
	{
        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
	}

	private void OnInit(bool success)
    {
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;
        // Cleared first, so this handler runs once per Init.
        SingletonMonoBehaviour<FacebookManager>.Instance.OnInit = null;
        if (success)
        {
            if (user.pluginInfo.isFacebookLogin == false)
            {
                facebook.gameObject.SetActive(true);
            }
            else
            {
                // A returning user is logged in again automatically behind the loading screen.
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowLoading();
                SingletonMonoBehaviour<FacebookManager>.Instance.Login();
            }
        }
    }

    private void OnLoginIn(bool success)
    {
        // The callback is cleared before the result is handled, so it runs at most once per login;
        // the login button sets it again.
        SingletonMonoBehaviour<FacebookManager>.Instance.OnLoginIn = null;
        if (success)
        {
            var user = SingletonMonoBehaviour<AppManager>.Instance.User;
            // For a user already flagged, a successful login changes nothing here and does not
            // leave this screen.
            if (user.pluginInfo.isFacebookLogin == false)
            {
                user.pluginInfo.isFacebookLogin = true;
                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
            }
        }
    }
}
