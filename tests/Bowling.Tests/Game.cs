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

    /// <summary>The start, as host/ does it.</summary>
    protected static void Launch() => Program.Launch();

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

    /// <summary>Swipes up as the start's "drag" does until the ball is shot (input opens after the frame's preview); gives the ball.</summary>
    protected static BallController Throw()
    {
        BallController ball = null;
        for (int i = 0; i < 200 && (ball == null || ball.GetComponent<Rigidbody>().velocity == Vector3.zero); i++)
        {
            Program.Drag(540, 600, 540, 900);
            ball = UnityEngine.Object.FindObjectOfType<BallController>();
        }
        return ball;
    }

    /// <summary>
    /// The physics' part of the roll in flight, as the start's "hit" plays it; gives the screen just after the roll is
    /// scored, then lets the roll finish.
    /// </summary>
    protected static string Hit(int pins)
    {
        BallController ball = UnityEngine.Object.FindObjectOfType<BallController>();
        Program.Hit(pins);
        for (int i = 0; i < 50 && ball.gameObject.activeSelf; i++)
        {
            Wait(0.1f);
        }
        Wait(0.2f);
        string screen = Screen();
        Wait(1.5f);
        return screen;
    }

    /// <summary>A throw and the pins that fall.</summary>
    protected static string Roll(int pins)
    {
        Throw();
        return Hit(pins);
    }

    /// <summary>The texts that are visible now, as the start prints them.</summary>
    protected static string Screen() => string.Join(" | ", UnityEngine.Object.FindObjectsOfType<Text>()
        .Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0).Select(t => t.text));
}
