using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as host/ does (main camera, AppManager, frames at 60 per second) on a fresh engine and save
/// folder, and gives the tests the touches a player makes.
/// </summary>
public abstract class Game : IDisposable
{
    protected readonly string m_SaveFolder = Path.Combine(Path.GetTempPath(), "bowling-tests", Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Engine.Reset();
        Directory.CreateDirectory(m_SaveFolder);
        Application.persistentDataPath = m_SaveFolder;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(m_SaveFolder, true);
    }

    /// <summary>The start: what the engine does for a phone when the app opens.</summary>
    protected void Launch()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        UnityEngine.Object.DontDestroyOnLoad(camera);
        new GameObject("AppManager").AddComponent<AppManager>();
        Engine.Run(1f);
    }

    /// <summary>Closes the app (everything goes) and opens it again on the same save folder.</summary>
    protected void Relaunch()
    {
        Engine.Reset();
        Launch();
    }

    /// <summary>
    /// Launches and passes the intro with a user who finished the tutorial; the daily reward that a new user finds
    /// over the lobby is closed.
    /// </summary>
    protected void LaunchToLobby()
    {
        Launch();
        User.tutorialState = (int)TutorialManager.State.TutorialEnd;
        Front<UIIntro>().OnGameStartClick();
        Engine.Run(1f);
        Front<UIEventDaily>().OnCancelClick();
        Engine.Run(0.5f);
    }

    protected User User => AppManager.Instance.User;

    protected UIView FrontView => UIViewManager.Instance.GetFrontView();

    protected T Front<T>() where T : UIView
    {
        Assert.IsType<T>(FrontView);
        return (T)FrontView;
    }

    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>The texts that are visible now, as the start prints them.</summary>
    protected static string Screen() => string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>()
        .Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0).Select(t => t.text));
}
