/*
 * Drives the in-game display of the single-player 100-pin mode. It hides the shared top bar and
 * shows the player's name, level, experience gauge and picture. It forwards pin, frame and score
 * updates to the pin, score and goal widgets. Init must run before scores are set, so the
 * scoreboard knows the frame count and the goal widget has its table. The cancel button asks for
 * confirmation before leaving for the lobby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISinglePin100Play : UIView
{
    public Text userName;
    public Image userImage;
    public Image flag;
    public Text level;
    public Image expGauage;
    public UIPin pin;
    public UISinglePlayScore score;
    public UISinglePin100PlayGoal goal;

    public override void InitView()
    {

    }

    public override void ShowView()
    {
        // Hides the view manager's top bar while this view is on screen.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(false);
        gameObject.SetActive(true);

        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        SetUser(user);
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void Init(int totalFrame, SinglePin100Table pin100Table)
    {
        score.Init(totalFrame);
        score.SetActive(true);
        goal.Init(pin100Table);
    }

    public void OnCancelClick()
    {
        // Confirming clears every view, pushes the lobby view and tells the app manager to go to
        // the lobby; declining leaves the game as it is.
        Action okCallback = () =>
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby), null, null);
            SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
        };

        Action cancelCallback = () =>
        {

        };

        SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(53), okCallback, cancelCallback);
    }

    public void SetGameType(GameType gameType)
    {
          
    }

    public void SetInitPins()
    {
        pin.Init();
    }

    public void SetRemainPins(List<int> pinNumbers)
    {
        pin.SetRemainPins(pinNumbers);
    }

    public void SetFrame(int frameNum)
    {
        score.SetFrame(frameNum);
    }

    public void ActiveScore(bool isActive)
    {
        score.SetActive(isActive);
    }

    public void SetScore(BowlingScore bowlingScore, SinglePin100Table table)
    {
        score.SetScore(bowlingScore);
        // The goal widget receives only the running total together with the mode's table.
        goal.Set(bowlingScore.TotalScore, table);
    }

    public void SetName(string name)
    {
        userName.text = name;
    }
    
    public void SetLevel(Int64 level)
    {
        this.level.text = level.ToString();
    }

    public void SetExp(Int64 curExp, Int64 needExp)
    {
        // Guards the division; for example, 50 of 200 experience fills the gauge to 0.25.
        if (needExp == 0) return;
        expGauage.fillAmount = (float)curExp / needExp;
    }

    public void SetUser(User user)
    {
        SetName(user.info.UserName);
        SetLevel(user.info.Level);
        LevelTable levelTable = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
        // Without a level table entry the gauge keeps its previous fill.
        if (levelTable != null)
        {
            SetExp(user.info.Exp, levelTable.NeedExp);
        }        
        SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(userImage, user.info.Image);
    }
}
