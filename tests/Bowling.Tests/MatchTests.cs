/*
 * Plays two-player bowling against a scripted rival through PhotonTestServer. Each rival move is
 * an RPC sent to the PhotonView of the scene's MultiTurnManager. The rival's sheet is kept in a
 * BowlingScore here and published as the PS player property, which the local side also publishes
 * for itself. Match sets up a table-1 match in which this client is the master, and PlayMatch
 * alternates this player's rolls with the rival's frames. Each test then checks turns, sent RPCs
 * and the result view, and checks gold, experience and history, some of them after a relaunch.
 */
using System.Linq;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class MatchTests : Game
{
    /// <summary>
    /// The remote player acting as opponent: the one Match adds, or the room's master when this
    /// client joins.
    /// </summary>
    Player m_Rival;
    /// <summary>
    /// The rival's sheet of 5 frames and 10 pins, made anew for each match. Every rival roll is
    /// added to it and sent whole as JSON.
    /// </summary>
    BowlingScore m_RivalScore;
    /// <summary>
    /// Gold before the match's fee is taken, the base for the fee and prize checks.
    /// </summary>
    long m_Gold0;

    /// <summary>
    /// Looked up on every call, so it follows whichever MultiTurnManager the scene holds at that
    /// moment.
    /// </summary>
    static int ViewId => Object.FindObjectOfType<MultiTurnManager>().GetComponent<PhotonView>().ViewID;

    void Rpc(string method, params object[] args)
    {
        // Each rival RPC is followed by 0.1 s of frames so the local side has handled it before
        // the next one.
        PhotonTestServer.SendRpc(m_Rival, ViewId, method, args);
        Wait(0.1f);
    }

    /// <summary>
    /// True if any RPC the local client has sent so far used that method name, whatever its target.
    /// </summary>
    static bool Sent(string method) => PhotonTestServer.Sent.Any(s => s.Method == method);

    /// <summary>
    /// One rival turn: RecvRollStart and RecvRollBall, then for each roll the pins are added to the
    /// rival's sheet and the sheet is stored as PS before RecvRollFinish carries the same JSON and
    /// an empty int array. Because PS is set first, it already holds the new sheet when the finish
    /// is handled.
    /// </summary>
    void RivalRolls(int frame, params int[] rolls)
    {
        Rpc("RecvRollStart");
        Rpc("RecvRollBall");
        foreach (int pins in rolls)
        {
            m_RivalScore.AddScore(frame, pins);
            string json = JsonConvert.SerializeObject(m_RivalScore);
            PhotonTestServer.SetProperties(m_Rival, new Hashtable { { "PS", json } });
            Rpc("RecvRollFinish", json, new int[0]);
        }
    }

    void RivalFrame(int frame, params int[] rolls)
    {
        RivalRolls(frame, rolls);
        Rpc("RecvTurnFinish");
        // The 1.2 s lets the local side move on to the next turn or frame.
        Wait(1.2f);
    }

    // From the room list: table 1, a new room (an open room of table 2 does not match), Rival joins, both sides ready.
    void Match()
    {
        // m_Gold0 is read at the start of each match, so later checks compare against the gold
        // before this match's fee.
        m_Gold0 = User.info.Gold;
        PhotonTestServer.OpenRemoteRoom(new Hashtable { { "uid", 2 } });
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(1f);
        // Being master shows that table 1 created a new room and did not join the open uid-2 room.
        Assert.True(PhotonNetwork.IsMasterClient);
        m_Rival = PhotonTestServer.AddRemotePlayer();
        m_RivalScore = new BowlingScore();
        m_RivalScore.Init(5, 10);
        Wait(0.1f);
        // Once the rival joins, the local side sends its RecvUserInfo. The rival's reply puts its
        // name on screen, and by then the table's 100 fee has been taken.
        Assert.True(Sent("RecvUserInfo"));
        Rpc("RecvUserInfo", JsonConvert.SerializeObject(new UserInfo { UserName = "Rival" }), "[]");
        Assert.Contains("Rival", Screen());
        Assert.Equal(m_Gold0 - 100, User.info.Gold);
        // Ready comes 2.5 s later; after it the match begins with this player's turn.
        Wait(2.5f);
        Rpc("RecvReady");
    }

    void StartOnline()
    {
        LaunchToLobby();
        Front<UILobby>().OnBattleClick();
        Wait(1f);
        Match();
    }

    // Me 9 and 0 in every frame (45); the rival's frames as given.
    void PlayMatch(int[] rival, int[] rivalLast)
    {
        for (int f = 1; f <= 5; f++)
        {
            // Nine and a miss in each of the 5 frames give 45.
            Roll(9);
            Roll(0);
            RivalFrame(f, f < 5 ? rival : rivalLast);
        }
        // Lets the last turn finish so the result view is in front.
        Wait(1.5f);
    }

    [Fact]
    public void OnlineWinAlternatesTurnsUnderTheRollTimer()
    {
        StartOnline();
        // The roll timer: no roll has been sent after 19 s, but after 20.2 s the ball has been
        // rolled for the player, so the limit lies between the two.
        Assert.Contains("Your turn", Screen());
        Wait(19f);
        Assert.False(Sent("RecvRollBall"));
        Wait(1.2f);
        Assert.True(Sent("RecvRollBall"));
        // The timer has already shot the ball, so only Hit is needed.
        Hit(9);
        Roll(0);
        Assert.Contains("Opponent's turn", Screen());
        // The rival scores 0 in frame 1 and 1 in each of frames 2 to 5, 4 in all.
        RivalFrame(1, 0, 0);
        for (int f = 2; f <= 5; f++)
        {
            Roll(9);
            Roll(0);
            RivalFrame(f, 0, 1);
        }
        Wait(1.5f);

        UIMultiResult result = Front<UIMultiResult>();
        // 45 to 4. The field name opponet is used as it stands.
        Assert.Equal("45 4", result.me.score.text + " " + result.opponet.score.text);
        // The local sheet is published under PS as well.
        Assert.Equal(45, JsonConvert.DeserializeObject<BowlingScore>((string)PhotonNetwork.LocalPlayer.CustomProperties["PS"]).TotalScore);
        int me = PhotonNetwork.LocalPlayer.ActorNumber;
        // As master, this client starts each of the 5 frames with RecvTurnStart for itself and
        // then for the rival, numbers the frames 1 to 5 with RecvFrameStart, and sends RecvGameEnd
        // last.
        Assert.Equal(string.Join(",", Enumerable.Repeat(me + "," + m_Rival.ActorNumber, 5)),
            string.Join(",", PhotonTestServer.Sent.Where(s => s.Method == "RecvTurnStart").Select(s => s.Args[0])));
        Assert.Equal("1,2,3,4,5", string.Join(",", PhotonTestServer.Sent.Where(s => s.Method == "RecvFrameStart").Select(s => s.Args[0])));
        Assert.Equal("RecvGameEnd", PhotonTestServer.Sent.Last().Method);
        Relaunch();
        // Gold ends 100 above the start, so the win returns the 100 fee plus 100. Exp 23 and one
        // win survive the relaunch, so they were saved.
        Assert.Equal(m_Gold0 + 100, User.info.Gold);
        Assert.Equal(23, User.info.Exp);
        Assert.Equal(1, User.history.multi.win);
    }

    [Fact]
    public void LossTakesTheFeeAndADrawReturnsIt()
    {
        StartOnline();
        // The rival strikes in frames 1 to 4 and three times in frame 5, 30 per frame, 150.
        PlayMatch(new[] { 10 }, new[] { 10, 10, 10 });
        Assert.Equal("45 150", Front<UIMultiResult>().me.score.text + " " + Front<UIMultiResult>().opponet.score.text);
        // The loss keeps the 100 fee and gives exp 20.
        Assert.Equal(m_Gold0 - 100, User.info.Gold);
        Assert.Equal(20, User.info.Exp);

        // Cancel on the result leads back to the room list, where Match starts a second match and
        // takes a new m_Gold0.
        Front<UIMultiResult>().OnCancelClick();
        Wait(1f);
        Match();
        PlayMatch(new[] { 9, 0 }, new[] { 9, 0 });
        Front<UIMultiResult>();
        // A 45 to 45 draw returns the fee, so gold is back at the second match's start, and exp
        // stays at 20, so the draw gave none.
        Assert.Equal(m_Gold0, User.info.Gold);
        Assert.Equal(20, User.info.Exp);
        History.Multi multi = User.history.multi;
        // Over the two matches: no win, one loss, one draw, a streak of 0 and an average of the
        // two 45s.
        Assert.Equal("0 1 1 0 45", $"{multi.win} {multi.lose} {multi.draw} {multi.winStreak} {multi.averageScore}");
    }

    [Fact]
    public void OpponentLeavingWinsAndCancellingLoses()
    {
        StartOnline();
        Roll(9);
        // The rival leaving mid-frame shows a notice, and 4 s later the result counts as a win:
        // the fee back plus 100, and one win.
        PhotonTestServer.RemoveRemotePlayer(m_Rival);
        Wait(0.2f);
        Assert.Contains("Rival has left the match.", Screen());
        Wait(4f);
        Front<UIMultiResult>();
        Assert.Equal(m_Gold0 + 100, User.info.Gold);
        Assert.Equal(1, User.history.multi.win);

        Front<UIMultiResult>().OnCancelClick();
        Wait(1f);
        Match();
        Roll(9);
        // Cancelling during play and confirming with OK forfeits and disconnects.
        Front<UIMultiPlay>().OnCancelClick();
        Front<UIMessageBox>().OnOKClick();
        Wait(0.5f);
        Front<UIMultiResult>();
        Assert.False(PhotonNetwork.IsConnected);
        // The rival's leaving, had it come before the disconnect, leaves the forfeit as it is.
        Object.FindObjectOfType<MultiPin10Controller>().OnPlayerLeftRoom(m_Rival);
        Wait(2f);
        // The second match ends 100 below its start, and the history holds one loss beside the
        // first match's win.
        Assert.Equal(m_Gold0 - 100, User.info.Gold);
        Assert.Equal((1, 1), (User.history.multi.lose, User.history.multi.win));
    }

    [Fact]
    public void TablesCheckConnectionLevelAndGold()
    {
        LaunchToLobby();
        Front<UILobby>().OnBattleClick();
        Wait(1f);
        // Without a connection, choosing a table only shows a message.
        Application.internetReachability = NetworkReachability.NotReachable;
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(0.1f);
        Assert.Contains("No internet connection.", Screen());
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Front<UIMultiRooms>().OnItemSelected(1);
        // Table 2 refuses at the starting level before anything else is checked.
        Assert.Contains("too low", Front<UIMessageBox>().message.text);
        Front<UIMessageBox>().OnOKClick();

        // At level 3 table 2 refuses for gold instead, and OK leads to the shop without
        // connecting.
        User.info.Level = 3;
        Front<UIMultiRooms>().OnItemSelected(1);
        Assert.Contains("Not enough Gold", Front<UIMessageBox>().message.text);
        Front<UIMessageBox>().OnOKClick();
        Wait(0.5f);
        Front<UIShop>();
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void JoiningARoomPlaysSecondAndLeavesFramesToTheMaster()
    {
        LaunchToLobby();
        Front<UILobby>().OnBattleClick();
        Wait(1f);
        // An open uid-1 room means table 1 joins it, so the rival is that room's master and this
        // client is not.
        PhotonTestServer.OpenRemoteRoom(new Hashtable { { "uid", 1 } });
        Front<UIMultiRooms>().OnItemSelected(0);
        Wait(1f);
        m_Rival = PhotonNetwork.MasterClient;
        Assert.False(PhotonNetwork.IsMasterClient);
        Assert.True(Sent("RecvUserInfo"));
        m_RivalScore = new BowlingScore();
        m_RivalScore.Init(5, 10);
        Rpc("RecvUserInfo", JsonConvert.SerializeObject(new UserInfo { UserName = "Rival" }), "[]");
        Wait(2.5f);
        // After the user info exchange, the last RPC this client sent went only to the master.
        Assert.Equal(RpcTarget.MasterClient, PhotonTestServer.Sent.Last().Target);
        // The master drives the match, so frame and turn starts arrive here as rival RPCs.
        Rpc("RecvFrameStart", 1);
        Rpc("RecvTurnStart", m_Rival.ActorNumber);
        Assert.Contains("Opponent's turn", Screen());
        RivalRolls(1, 10);
        Rpc("RecvTurnStart", PhotonNetwork.LocalPlayer.ActorNumber);
        Roll(9);
        Roll(0);
        // The non-master ends its turn with RecvTurnFinish to the master and never sends frame or
        // turn starts itself.
        Assert.Equal("RecvTurnFinish", PhotonTestServer.Sent.Last().Method);
        Assert.Equal(RpcTarget.MasterClient, PhotonTestServer.Sent.Last().Target);
        Assert.DoesNotContain(PhotonTestServer.Sent, s => s.Method == "RecvFrameStart" || s.Method == "RecvTurnStart");
    }

    [Fact]
    public void NoOpponentIn8SecondsPlaysTheComputerOnTheSameTable()
    {
        // Seeds Unity's random generator so the run repeats the same way each time.
        UnityEngine.Random.InitState(3);
        LaunchToLobby();
        // Level 3 and 1500 gold meet table 2's level and fee.
        User.info.Level = 3;
        User.info.Gold = 1500;
        Front<UILobby>().OnBattleClick();
        Wait(1f);
        Front<UIMultiRooms>().OnItemSelected(1);
        Wait(7f);
        // The client is still in the room at 7 s and has disconnected by 8.5 s. The computer then
        // takes the rival's place, and the fee has taken gold from 1500 to 500, which puts it at
        // 1000.
        Assert.True(PhotonNetwork.InRoom);
        Wait(1.5f);
        Assert.False(PhotonNetwork.IsConnected);
        Wait(2.5f);
        Assert.Contains("Computer", Screen());
        Assert.Equal(500, User.info.Gold);
        for (int rolls = 0; rolls < 7; rolls++)
        {
            // Waits up to 30 s for the next ball because the computer's turns come in between.
            for (int i = 0; i < 300 && Object.FindObjectOfType<BallController>() == null; i++)
                Wait(0.1f);
            // Seven strikes fill 5 frames, 4 single strikes and 3 in the last frame, for 150.
            Roll(10);
        }
        Wait(12f);
        UIMultiResult result = Front<UIMultiResult>();
        Assert.Equal("150", result.me.score.text);
        // The win returns the 1000 fee plus 1000, taking gold from 500 to 2500, and gives exp 150.
        Assert.Equal(2500, User.info.Gold);
        Assert.Equal(150, User.info.Exp);
        Assert.Equal(1, User.history.multi.win);
    }

    [Fact]
    public void LobbyButtonPlaysTheComputerOnTheFirstTableWhenTheFeeIsThere()
    {
        LaunchToLobby();
        User.info.Gold = 50;
        // 50 gold is below the first table's 100 fee, so the button asks first. Cancel keeps the
        // lobby; OK leads to the shop with no TwoPlayerController made and the gold untouched.
        Front<UILobby>().OnTwoPlayerClick();
        Front<UIMessageBox>().OnCancelClick();
        Wait(1f);
        Front<UILobby>().OnTwoPlayerClick();
        Front<UIMessageBox>().OnOKClick();
        Wait(1f);
        Front<UIShop>();
        Assert.Null(Object.FindObjectOfType<TwoPlayerController>());
        Assert.Equal(50, User.info.Gold);

        // With the fee in hand the button starts a computer match at once on the first table,
        // which the screen shows with its 100 fee, and takes the fee.
        long gold = User.info.Gold = 500;
        UIViewManager.Instance.Bottom.SetCategory(UIBottom.Category.Lobby);
        Front<UILobby>().OnTwoPlayerClick();
        Wait(3f);
        Assert.Contains("Classic Alley | 100", Screen());
        Assert.Contains("Computer", Screen());
        Assert.Equal(gold - 100, User.info.Gold);
    }
}
