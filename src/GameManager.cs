using Photon.Pun;
using UnityEngine;

/// <summary>
/// Owns the running match controller: makes it for the game type, restarts, replaces and
/// destroys it, and offers the lobby notices once a result has been shown.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    private BaseGameController m_Game = null;
    private GameType m_GameType = GameType.Stage;
    private int m_Id = -1;

    /// <summary>
    /// The controller's object is a child of this kept object, so the scene loads it starts do
    /// not destroy it.
    /// </summary>
    public void GameStart(GameType gameType, int id)
    {
        m_GameType = gameType;
        m_Id = id;

        System.Type type = typeof(SingleStageController);
        switch (gameType)
        {
            case GameType.MultiPin10:
                type = typeof(MultiPin10Controller);
                break;
            case GameType.Pin100:
                type = typeof(SinglePin100Controller);
                break;
            case GameType.TwoPlayer:
                type = typeof(TwoPlayerController);
                break;
        }

        GameObject go = new GameObject(type.Name);
        go.transform.SetParent(transform);
        if (gameType == GameType.MultiPin10)
        {
            // MultiTurnManager sends its RPCs through this view.
            go.AddComponent<PhotonView>();
        }
        m_Game = (BaseGameController)go.AddComponent(type);

        m_Game.InitGame();
        m_Game.StartGame(id);
    }

    /// <summary>
    /// Saves the counters the match added to the user's history.
    /// </summary>
    public void GameEnd()
    {
        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
    }

    //-----------------------------------------------------------------------
    public void GameDestroy()
    {
        if (m_Game != null)
        {
            m_Game.DestroyGame();
            Destroy(m_Game.gameObject);
            m_Game = null;
        }
    }

    //-----------------------------------------------------------------------
    public void GameRestart()
    {
        GameType gameType = m_GameType;
        int id = m_Id;
        GameDestroy();
        GameStart(gameType, id);
    }

    /// <summary>
    /// With no opponent found, the online match gives way to a game against the computer on the
    /// same table.
    /// </summary>
    public void ChangeBot(int multiTableId)
    {
        GameDestroy();
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        GameStart(GameType.TwoPlayer, multiTableId);
    }

    /// <summary>
    /// Offers the free box, then a newly opened multi table, then the 100-pin event; only the
    /// first one that shows is offered. The outcome of the match does not change the offers.
    /// </summary>
    public void GameResultEnd(bool success)
    {
        AppManager app = SingletonMonoBehaviour<AppManager>.Instance;
        if (app.ShowNoticeBox(OnNoticeBox))
        {
            return;
        }
        if (app.ShowNoticeMulti(OnNoticeMulti))
        {
            return;
        }
        app.ShowNoticePin100(OnNoticePin100);
    }

    //-----------------------------------------------------------------------
    private void OnNoticeBox()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
    }

    //-----------------------------------------------------------------------
    private void OnNoticeMulti()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiRooms));
        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
    }

    /// <summary>
    /// The 100-pin event starts from the lobby's button, which checks its timer and ads.
    /// </summary>
    private void OnNoticePin100()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
    }
}
