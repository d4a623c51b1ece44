/*
 * Plays single stages through the UI with scripted rolls. It checks scores, named strike runs,
 * clear and fail results, gold and exp, play point costs, the refill offer for missing points, and
 * the tutorial that starts on the first play. Result waits for the end of a game and declines the
 * free-box notice if it is in front, and FailStage rolls six gutter balls to lose a stage.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class StageTests : Game
{
    // Waits for the result; the offer of the free box that then comes up is declined.
    void Result(float seconds = 8f)
    {
        Wait(seconds);
        if (FrontView is UIMessageBoxNotice01 notice)
        {
            notice.OnCancelClick();
        }
    }

    [Fact]
    public void ClearingStageOnePaysGoldAndExpOnceAndLevelsUp()
    {
        LaunchToLobby();
        User.info.Exp = 90;
        long gold = User.info.Gold;
        Front<UILobby>().OnStageClick();
        Front<UIStageList>().OnStageClick(1);
        // Entering stage 1 costs a play point, leaving 4.
        Assert.Equal(4, User.stagePlay.playPoint);
        // The rolls are a strike, then 5+5, then 3+4. The strike scores 10+5+5 = 20, the spare
        // 10+3 = 13 and the open frame 7, for 40.
        Assert.Contains("STRIKE", Roll(10));
        Assert.Contains("5 pins", Roll(5));
        Assert.Contains("SPARE", Roll(5));
        Roll(3);
        Assert.Contains("Score 40", Roll(4));
        Wait(9f);

        Front<UILevelUpReward>().OnDefaultClick();
        Result(2f);
        Assert.Contains("Stage clear!", Screen());
        Assert.True(Front<UISingleStageResult>().nextButton.activeSelf);
        // Exp 90 plus the clear reaches level 2 with 50 exp left. Stage 2 opens, and gold rises by
        // 100 + 100.
        Assert.Equal((2, 50L, 2, gold + 100 + 100), (User.info.Level, User.info.Exp, User.stagePlay.playStage, User.info.Gold));

        // A retry costs another point, leaving 3. The same clear pays no gold or exp again, so
        // gold stays at gold + 200 and everything, points included, survives a relaunch.
        Front<UISingleStageResult>().OnRetryClick();
        Assert.Equal(3, User.stagePlay.playPoint);
        foreach (int pins in new[] { 10, 5, 5, 3, 4 })
        {
            Roll(pins);
        }
        Result();
        Assert.Contains("Stage clear!", Screen());
        Assert.Equal((2, 50L, 2, gold + 200), (User.info.Level, User.info.Exp, User.stagePlay.playStage, User.info.Gold));
        Assert.Equal((int)TutorialManager.State.TutorialEnd, User.tutorialState);
        Relaunch();
        Assert.Equal((2, 50L, 2, gold + 200, 3), (User.info.Level, User.info.Exp, User.stagePlay.playStage, User.info.Gold, User.stagePlay.playPoint));
    }

    [Fact]
    public void NextStageCostsAPointAndStrikesInARowAreNamed()
    {
        LaunchToLobby();
        User.stagePlay.playStage = 3;
        long gold = User.info.Gold;
        Front<UILobby>().OnStageClick();
        Front<UIStageList>().OnStageClick(2);
        // Seven strikes name the 2nd, 3rd and 7th rolls DOUBLE, TURKEY and 6-BAGGER. Frames 1 to 5
        // score 30 each, giving 150. Stage 2 was already passed, so no gold is paid.
        string[] screens = Enumerable.Range(0, 7).Select(i => Roll(10)).ToArray();
        Assert.Contains("DOUBLE", screens[1]);
        Assert.Contains("TURKEY", screens[2]);
        Assert.Contains("6-BAGGER", screens[6]);
        Assert.Contains("Score 150", screens[6]);
        Result();
        Assert.Equal(gold, User.info.Gold);

        // The next stage costs a point, going from 4 to 3, and stands 2 pins, so a roll of 2 is a
        // spare.
        Front<UISingleStageResult>().OnNextStageClick();
        Assert.Equal(3, User.stagePlay.playPoint);
        Wait(7f);
        Assert.Equal(2, Object.FindObjectsOfType<PinController>().Length);
        Assert.Contains("SPARE", Roll(2));
        foreach (int pins in new[] { 10, 10, 10, 10 })
        {
            Roll(pins);
        }
        Wait(9f);
        Front<UILevelUpReward>().OnDefaultClick();
        Result(2f);
        Assert.Contains("80", Screen());
        Assert.False(Front<UISingleStageResult>().nextButton.activeSelf);
        // This first clear of stage 3 pays 200 + 100 and opens stage 4, with no next button shown.
        Assert.Equal((gold + 200 + 100, 4), (User.info.Gold, User.stagePlay.playStage));
    }

    [Fact]
    public void WithoutPlayPointsTheRefillBoxSellsThemForGoldOrAnAd()
    {
        LaunchToLobby();
        long gold = User.info.Gold;
        User.stagePlay.playPoint = 0;
        Front<UILobby>().OnStageClick();
        Front<UIStageList>().OnStageClick(1);
        Assert.Contains("Not enough Play points", Screen());
        Front<UIMessageBox>().OnCancelClick();

        User.stagePlay.playPoint = 1;
        Front<UIStageList>().OnStageClick(1);
        // Failing on the last point leaves 0 points, stage 1 still the open stage, and gold
        // unchanged.
        FailStage();
        Assert.Contains("Stage failed", Screen());
        Assert.Equal((0, 1, gold), (User.stagePlay.playPoint, User.stagePlay.playStage, User.info.Gold));

        // A retry with 0 points opens the refill box. A skipped ad gives nothing; a watched one
        // restarts the stage with 4 points.
        RewardedAd.TestSkip = true;
        Front<UISingleStageResult>().OnRetryClick();
        Front<UIMessageBoxStage01>().OnAdClick();
        Wait(0.5f);
        Assert.Contains("not watched", Screen());
        RewardedAd.TestSkip = false;
        Front<UISingleStageResult>().OnRetryClick();
        Front<UIMessageBoxStage01>().OnAdClick();
        Wait(1f);
        Front<UISingleStagePlay>();
        Assert.Equal(4, User.stagePlay.playPoint);

        FailStage();
        // The gold option turns 500 into 400 and restarts with 4 points. With 50 gold it is
        // refused, and the message's OK leaves the stage for the shop with 0 points and 50 gold.
        User.info.Gold = 500;
        User.stagePlay.playPoint = 0;
        Front<UISingleStageResult>().OnRetryClick();
        Front<UIMessageBoxStage01>().OnOKClick();
        Wait(1f);
        Front<UISingleStagePlay>();
        Assert.Equal((4, 400L), (User.stagePlay.playPoint, User.info.Gold));

        FailStage();
        User.info.Gold = 50;
        User.stagePlay.playPoint = 0;
        Front<UISingleStageResult>().OnRetryClick();
        Front<UIMessageBoxStage01>().OnOKClick();
        Front<UIMessageBox>().OnOKClick();
        Wait(1f);
        Front<UIShop>();
        Assert.Null(Object.FindObjectOfType<SingleStageController>());
        Assert.Equal((0, 50L), (User.stagePlay.playPoint, User.info.Gold));
    }

    void FailStage()
    {
        for (int i = 0; i < 6; i++)
        {
            Roll(0);
        }
        Result();
    }

    [Fact]
    public void ANewUsersFirstLobbyStartsTheTutorialAndEscapeEndsIt()
    {
        Launch();
        Front<UIIntro>().OnGameStartClick();
        Wait(9f);
        Front<UISingleStagePlay>();
        Assert.Contains("Drag the ball left or right", Screen());
        Assert.Equal((int)TutorialManager.State.PlayMoveXBall, User.tutorialState);

        // A finger held still after a sideways press leaves the ball where it is; a drag across ends the step.
        Transform ball = Object.FindObjectOfType<BallController>().transform;
        Engine.SetMouse(new Vector3(800, 500, 0), true);
        Wait(0.1f);
        float x = ball.position.x;
        Wait(0.7f);
        Assert.Equal(0.21, x, 2);
        Assert.Equal(x, ball.position.x);
        Engine.SetMouse(new Vector3(800, 500, 0), false);
        Program.Drag(300, 500, 800, 500);
        Assert.Contains("Swipe up", Screen());

        // Escape confirmed with OK ends the tutorial. The stage is left for the lobby, and the 5
        // play points are untouched.
        Engine.PressKey(KeyCode.Escape);
        Wait(0.2f);
        Front<UIMessageBox>().OnOKClick();
        Wait(1f);
        Front<UIEventDaily>().OnCancelClick();
        Front<UILobby>();
        Assert.Equal((int)TutorialManager.State.PlayEnd, User.tutorialState);
        Assert.Null(Object.FindObjectOfType<SingleStageController>());
        Assert.Equal(5, User.stagePlay.playPoint);
    }

    [Fact]
    public void TheCancelButtonAsksFirstAndClosingTheAppAlsoEndsTheTutorial()
    {
        Launch();
        Front<UIIntro>().OnGameStartClick();
        Wait(7f);
        // The first Cancel is declined, so play goes on. The second is confirmed and ends the
        // tutorial.
        Front<UISingleStagePlay>().OnCancelClick();
        Front<UIMessageBox>().OnCancelClick();
        Front<UISingleStagePlay>();
        Front<UISingleStagePlay>().OnCancelClick();
        Front<UIMessageBox>().OnOKClick();
        Wait(1f);
        Front<UIEventDaily>().OnCancelClick();
        Front<UILobby>();
        Assert.Equal((int)TutorialManager.State.PlayEnd, User.tutorialState);

        // With the state reset and saved, relaunching in the middle of tutorial play also marks it
        // ended, so the next start reaches no stage.
        User.tutorialState = (int)TutorialManager.State.None;
        AppManager.Instance.SaveLocalData();
        Relaunch();
        Front<UIIntro>().OnGameStartClick();
        Wait(7f);
        Relaunch();
        Assert.Equal((int)TutorialManager.State.PlayEnd, User.tutorialState);
        Front<UIIntro>().OnGameStartClick();
        Wait(1f);
        Assert.Null(Object.FindObjectOfType<SingleStageController>());
    }
}
