/*
 * Runs a two-player networked bowling match over Photon. It matchmakes into a two-seat room tagged
 * with the table id and hands the table to a bot if nobody joins within 8 seconds, then plays
 * frames turn by turn. A MonsterLove state machine drives the local flow through the Loading,
 * GameStart, Matching, UserInput, Rolling, CalcScore, RollFinish, OpponetTurnWaiting and finishing
 * states. A MultiTurnManager component carries the messages between the clients and calls back
 * into the OnRecv handlers. The turn player instantiates and owns the networked pins and ball, and
 * each client destroys only objects whose PhotonView is its own.
 */
using ExitGames.Client.Photon;
using Firebase.Analytics;
using Newtonsoft.Json;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiPin10Controller : BaseGameController
{
    /// <summary>
    /// Constants for the Photon session.
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// Assigned to PhotonNetwork.GameVersion before connecting. Photon only matches clients
        /// that use the same game version, so changing this value separates this build from clients
        /// that use another.
        /// </summary>
        public const string PacketVer = "2";
    }

    /// <summary>
    /// Row for the chosen table, fetched by id in StartGame. Its id becomes the "uid" room property
    /// used for matchmaking, its fee doubled is shown as the pot, and its resourceName is the scene
    /// that gets loaded.
    /// </summary>
    MultiTable m_MultiTable = null;
    
    /// <summary>
    /// Frame count for a match. It is passed to the score, the turn manager and the play UI so that
    /// all three agree on it.
    /// </summary>
    int m_TotalFrame = 5;
    UIMultiPlay m_UIMultiPlay = null;

    /// <summary>
    /// Added on demand in StartGame and destroyed in DestroyGame.
    /// </summary>
    MultiTurnManager m_MultiTurnManager = null;
    /// <summary>
    /// Set by OnRecvRollStart and cleared by UserInput_Enter and OnRecvRollBall. UserInput_Update
    /// reads input and the countdown only while it is set, and OpponetTurnWaiting_Update refreshes
    /// the opponent timer only while it is set.
    /// </summary>
    bool m_CheckTimer = false;
    /// <summary>
    /// Seconds spent in Matching. Reset on enter and accumulated every frame by Matching_Update.
    /// </summary>
    float m_MatchingElapsedTime = 0;
    /// <summary>
    /// Stamped when the app pauses and compared on resume to find out how long the pause lasted.
    /// </summary>
    DateTime m_PauseStartTime = DateTime.Now;

    bool m_IsPause = false;

    /// <summary>
    /// Releases the networked objects, the state machine, the turn manager and the play view, then
    /// disconnects. Pins and the ball go through PhotonNetwork.Destroy only when their PhotonView
    /// is owned here; the pin list is cleared either way, so pins owned by the other client are
    /// simply no longer tracked.
    /// </summary>
    public override void DestroyGame()
    {
        for (int i=0; i<m_Pins.Count; ++i)
        {
            if (m_Pins[i] != null)
            {
                PhotonView view = m_Pins[i].GetComponent<PhotonView>();
                if (view != null && view.IsMine)
                {
                    PhotonNetwork.Destroy(view);
                }
            }
        }
        m_Pins.Clear();

        if (m_BallController != null)
        {
            PhotonView view = m_BallController.GetComponent<PhotonView>();
            if (view != null && view.IsMine)
            {
                PhotonNetwork.Destroy(view);
            }
        }
        
        // Removing the runner stops the state callbacks from firing after teardown.
        MonsterLove.StateMachine.StateMachineRunner smr = GetComponent<MonsterLove.StateMachine.StateMachineRunner>();
        if (smr != null) Destroy(smr);

        if (m_MultiTurnManager != null)
        {
            Destroy(m_MultiTurnManager);
            m_MultiTurnManager = null;
        }

        if (m_UIMultiPlay != null)
        {
            // The callback is cleared before the view is removed so that later item changes no
            // longer reach this controller.
            m_UIMultiPlay.OnItemChanged = null;
            SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(m_UIMultiPlay);
        }

        // Disconnect comes last, after the owned objects have been destroyed over the network.
        PhotonNetwork.Disconnect();
    }
    
    /// <summary>
    /// Builds the state machine first, because every callback wired below calls m_Fsm.ChangeState.
    /// It then resolves the table, sizes the local score and hooks each MultiTurnManager delegate
    /// to its OnRecv handler before entering Loading.
    /// </summary>
    public override void StartGame(int id)
    {
        MonsterLove.StateMachine.StateMachineRunner smr = gameObject.AddComponent<MonsterLove.StateMachine.StateMachineRunner>();    // 1. Add the Runner. It is the bridge for running our FSM in a MonoBehaviour
        m_Fsm = smr.Initialize<BaseGameController.State>(this);                                                                             // 2. Pass a reference of the FSM to the Runner like this. Where "this" is a reference to the MonoBehaviour

        m_MultiTable = SingletonMonoBehaviour<TableManager>.Instance.GetMulti(id);
      
        m_MeScore.Init(m_TotalFrame, 10);
        
        // Reuses an existing manager if StartGame runs again on the same object.
        if (m_MultiTurnManager == null)
        {
            m_MultiTurnManager = gameObject.AddComponent<MultiTurnManager>();
        }
        m_MultiTurnManager.Init(m_TotalFrame);
        m_MultiTurnManager.OnRecvUserInfo = OnRecvUserInfo;
        m_MultiTurnManager.OnRecvOpponetItemSlots = OnRecvOpponetItemsSlots;

       
        m_MultiTurnManager.OnRecvFrameStart = OnRecvFrameStart;
       
        m_MultiTurnManager.OnRecvTurnStart = OnRecvTurnStart;       
        m_MultiTurnManager.OnRecvTurnFinish = OnRecvTurnFinish;

        m_MultiTurnManager.OnRecvRollStart = OnRecvRollStart;
        m_MultiTurnManager.OnRecvRollBall = OnRecvRollBall;
        m_MultiTurnManager.OnRecvRollFinish = OnRecvRollFinish;

        m_MultiTurnManager.OnRecvGameEnd = OnRecvGameEnd;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_matchloading");
        
        m_Fsm.ChangeState(State.Loading);
    }

    /// <summary>
    /// Pushes the play view, then the matching start view on top of it, and starts loading the
    /// table's scene. OnSceneLoaded continues the flow to GameStart. Item changes stay disabled
    /// until a turn begins.
    /// </summary>
    void Loading_Enter()
    {
        m_UIMultiPlay = SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiPlay)) as UIMultiPlay;
        m_UIMultiPlay.Init(m_TotalFrame);
        m_UIMultiPlay.OnItemChanged = OnItemChanged;
        m_UIMultiPlay.OnCancecl = OnCancel;
        m_UIMultiPlay.SetActiveItemChange(false);

        UIMultiStart uiStart = (UIMultiStart)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiStart));
        uiStart.MatchingStart(m_MultiTable);

        // The pot is twice the table fee, one fee for each of the two players.
        m_UIMultiPlay.top.SetTotalFee(m_MultiTable.fee * 2);
    
        // Subscribing before LoadScene ensures the completion of this load is not missed.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(m_MultiTable.resourceName);

        UtilAnalytics.MultiStart(m_MultiTable.id);
    }

    /// <summary>
    /// The cancel button of the play view ends the match as a forfeit by this player.
    /// </summary>
    void OnCancel()
    {
        m_Fsm.ChangeState(State.GameFinishByMe);
    }

    /// <summary>
    /// Unsubscribes itself so that later scene loads do not restart the game.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;

        m_Fsm.ChangeState(State.GameStart);
    }

    /// <summary>
    /// Shows the local player and starts the Photon connection. The flow continues in
    /// OnConnectedToMaster, which joins a room and enters Matching.
    /// </summary>
    void GameStart_Enter()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        
        m_UIMultiPlay.SetMe(user.info);

        // The version must be set before ConnectUsingSettings for it to apply to this connection.
        PhotonNetwork.GameVersion = Setting.PacketVer;
        PhotonNetwork.ConnectUsingSettings();

        SaveDefaultLane();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMRandom(new List<string> { "bgm_ingame1", "bgm_ingame2", "bgm_ingame3", "bgm_ingame4" });
    }

    /// <summary>
    /// Restarts the 8-second matching window.
    /// </summary>
    void Matching_Enter()
    {
        m_MatchingElapsedTime = 0;
    }

    /// <summary>
    /// Falls back to a bot game once 8 seconds have passed while this client sits alone in a room.
    /// It requires CurrentRoom to be non-null, so no fallback happens while the join is still
    /// pending. For example, at 8.02 s with PlayerCount 1 the client disconnects and ChangeBot
    /// takes over the table.
    /// </summary>
    void Matching_Update()
    {
        if (m_MatchingElapsedTime >= 8 && PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.PlayerCount <= 1)
        {
            PhotonNetwork.Disconnect();
            SingletonMonoBehaviour<GameManager>.Instance.ChangeBot(m_MultiTable.id);
        }

        // Time is added after the check, so the threshold is tested against the time accumulated
        // up to the previous frame.
        m_MatchingElapsedTime += Time.deltaTime;

    }

    /// <summary>
    /// Puts the local player's info in the top bar once matching ends.
    /// </summary>
    void Matching_Exit()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;

        m_UIMultiPlay.top.SetMe(user.info);
    }

    /// <summary>
    /// Enabling item changes here lets the waiting player still edit slots, although OnItemChanged
    /// applies them only in UserInput.
    /// </summary>
    void OpponetTurnWaiting_Enter()
    {
        m_UIMultiPlay.SetActiveItemChange(true);
        m_CameraController.OpponetWaiting();
    }

    /// <summary>
    /// While the opponent rolls, a tap only shows a warning toast at the tap position. The
    /// opponent's countdown is shown against ROLL_LIMIT once the roll has started.
    /// </summary>
    void OpponetTurnWaiting_Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_UIMultiPlay.ShowToastWarningOpponetTurn(Input.mousePosition);
        }

        if (m_CheckTimer)
        {
            m_UIMultiPlay.SetOpponetTimer(m_MultiTurnManager.GetRemainingSecondsInRoll(), MultiTurnManager.ROLL_LIMIT);
        }
    }

    /// <summary>
    /// Item edits take effect only during this player's UserInput state. They are then applied
    /// locally and sent to the opponent, so the opponent can mirror the lane. In any other state
    /// the change is neither applied nor sent.
    /// </summary>
    void OnItemChanged()
    {
        ItemInventory inventory = SingletonMonoBehaviour<AppManager>.Instance.User.inventory;

        if (m_Fsm.State == State.UserInput)
        {
            ChangeMeItem(inventory.ItemSlots);

            m_MultiTurnManager.SendC_SlotInfo(inventory.ItemSlots);
        }
    }

    /// <summary>
    /// Acts only on the turn player's client. A ball slot replaces the current networked ball with
    /// a new one instantiated from "Ball/" plus the item's ResourceName, and that ball becomes
    /// m_BallController. A lane slot switches the lane. Slots without an ItemTable are skipped.
    /// </summary>
    void ChangeMeItem(List<ItemInventory.ItemSlot> slots)
    {
        if (m_MultiTurnManager.GetTurnPlayer() == PhotonNetwork.LocalPlayer.ActorNumber)
        {
            for (int i = 0; i < slots.Count; ++i)
            {
                if (slots[i].ItemTable != null)
                {
                    if (slots[i].ItemTable.Type == ItemType.Ball)
                    {
                        if (slots[i].ItemTable != null)
                        {
                            if (m_BallController != null)
                            {
                                PhotonNetwork.Destroy(m_BallController.GetComponent<PhotonView>());
                            }

                            // PhotonNetwork.Instantiate spawns the ball on every client in the
                            // room, owned by this one, so the opponent sees the same ball.
                            var go = PhotonNetwork.Instantiate("Ball/" + slots[i].ItemTable.ResourceName, Vector3.zero, Quaternion.identity, 0);
                            m_BallController = go.GetComponent<BallController>();
                        }
                    }
                    else if (slots[i].ItemTable.Type == ItemType.Lane)
                    {
                        if (slots[i].ItemTable != null)
                        {
                            ChangeLane(slots[i].ItemTable.ResourceName);
                        }
                        else
                        {
                            ChangeDefaultLane();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ChangeMeItem for the client that is not taking the turn. Only lane items are
    /// applied, because the opponent's ball already arrives as the opponent's own networked object.
    /// </summary>
    void ChangeOpponetItem(List<ItemInventory.ItemSlot> slots)
    {
        if (m_MultiTurnManager.GetTurnPlayer() != PhotonNetwork.LocalPlayer.ActorNumber)
        {
            for (int i = 0; i < slots.Count; ++i)
            {
                if (slots[i].ItemTable != null)
                {
                    if (slots[i].ItemTable.Type == ItemType.Lane)
                    {
                        if (slots[i].ItemTable != null)
                        {
                            ChangeLane(slots[i].ItemTable.ResourceName);
                        }
                        else
                        {
                            ChangeDefaultLane();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Aims the camera and input at the ball, shows the ball and asks the turn manager to start the
    /// roll. m_CheckTimer stays false until OnRecvRollStart answers, so no shot can be taken before
    /// the roll start has gone round through the turn manager.
    /// </summary>
    void UserInput_Enter()
    {
        m_CameraController.Init(m_BallController.transform);
        InitInput(m_BallController.transform.position.y);

        if (m_BallController != null)
        {
            m_BallController.gameObject.SetActive(true);
        }

        m_CheckTimer = false;
        m_MultiTurnManager.SendC_RollStart();

        m_UIMultiPlay.SetActiveItemChange(true);
    }

    /// <summary>
    /// UpdateInput returns true once the player has shot, and the state then moves to Rolling.
    /// Otherwise the countdown is refreshed. When it runs out, an automatic shot is fired left or
    /// right. Random.Range(0, 1000) with ints yields 0 to 999, so values 501 to 999 (499 of them)
    /// aim right and values 0 to 500 (501 of them) aim left.
    /// </summary>
    void UserInput_Update()
    {
        if (m_CheckTimer)
        {
            bool roll = UpdateInput();

            if (roll)
            {
                m_Fsm.ChangeState(State.Rolling);
            }
            else
            {
                m_UIMultiPlay.SetMeTimer(m_MultiTurnManager.GetRemainingSecondsInRoll(), MultiTurnManager.ROLL_LIMIT);
                if (m_MultiTurnManager.GetRemainingSecondsInRoll() <= 0)
                {
                    float random = UnityEngine.Random.Range(0, 1000);
                    if (random > 500)
                    {
                        m_BallController.Shot(new Vector3(1, 0, 2));
                    }
                    else
                    {
                        m_BallController.Shot(new Vector3(-1, 0, 2));
                    }
                    m_Fsm.ChangeState(State.Rolling);
                }
                // With 18 or fewer seconds left, the score panel is hidden so it does not cover
                // the lane while the player aims.
                if (m_MultiTurnManager.GetRemainingSecondsInRoll() <= 18)
                {
                    m_UIMultiPlay.score.SetActive(false);
                }
            }
        }
    }

    void UserInput_Exit()
    {
      
    }

    /// <summary>
    /// Locks item changes, hides the score and reports the throw. The camera then follows the ball,
    /// and the spin begins. Rolling_Update keeps the spin updated until HitFirstPin or HitEnd ends
    /// the roll.
    /// </summary>
    void Rolling_Enter()
    {
        m_UIMultiPlay.SetActiveItemChange(false);
        m_UIMultiPlay.score.SetActive(false);
        m_MultiTurnManager.SendC_RollBall();


        m_CameraController.Shot(m_BallController.transform);

        InitSpin();

    }

    void Rolling_Update()
    {
        UpdateSpin();
    }

    /// <summary>
    /// Shows the gutter notice locally and calls the HitGutterOpponet RPC on the ball's view for
    /// the other clients.
    /// </summary>
    public override void HitGutter()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(105));
       
        m_CameraController.HitGutter();

        PhotonView view = m_BallController.GetComponent<PhotonView>();
        if (view != null)
        {
            view.RPC("HitGutterOpponet", RpcTarget.Others);
        }
    }

    public override void StopCamera()
    {
        m_CameraController.Stop();
    }

    /// <summary>
    /// Only the first hit callback while Rolling counts. Switching to CalcScore first makes later
    /// pin hits in the same roll fail the state check. A pin hit scores after a 2-second settle
    /// delay.
    /// </summary>
    public override void HitFirstPin()
    {
        m_CameraController.HitPin();

        if (m_Fsm.State == State.Rolling)
        {
            m_Fsm.ChangeState(State.CalcScore);
            StartCoroutine(CoCalcScore(true));
        }
    }

    /// <summary>
    /// Reaching the end of the lane scores at once, with no settle delay.
    /// </summary>
    public override void HitEnd()
    {
        if (m_Fsm.State == State.Rolling)
        {
            m_Fsm.ChangeState(State.CalcScore);
            StartCoroutine(CoCalcScore(false));
        }
    }

    void DespawnBall()
    {
        m_BallController.Despawn();
        m_BallController.Init();
    }

    /// <summary>
    /// After the optional delay, removes the ball and splits the pins. Knocked pins are destroyed
    /// when owned and dropped from m_Pins; standing pins are reset with Init. The knocked count
    /// goes into the current frame, and the numbers of the standing pins are sent with the score.
    /// For example, 7 knocked leads to AddScore(frame, 7) and sends three pin numbers.
    /// </summary>
    IEnumerator CoCalcScore(bool isDelay=true)
    {
        if (isDelay)
        {
            yield return new WaitForSeconds(2f);
        }

        DespawnBall();

        List<PinController> knockdownPins = new List<PinController>();
        for (int i = 0; i < m_Pins.Count; ++i)
        {
            if (m_Pins[i].IsKnockDown())
            {
                knockdownPins.Add(m_Pins[i]);
            }                
            else
            {
                m_Pins[i].Init();
            }
        }

        for (int i = 0; i < knockdownPins.Count; ++i)
        {
            PhotonView view = knockdownPins[i].GetComponent<PhotonView>();
            if (view.IsMine)
            {
                PhotonNetwork.Destroy(knockdownPins[i].gameObject);
            }
        }
        // Removes every knocked pin from the list, including pins this client did not own and so
        // did not destroy.
        m_Pins.RemoveAll(knockdownPins.Contains);

        m_MeScore.AddScore(m_MultiTurnManager.GetFrame(), knockdownPins.Count);

        List<int> remainPins = new List<int>();
        for (int i=0; i<m_Pins.Count; ++i)
        {
            remainPins.Add(m_Pins[i].PinNumber);
        }
        m_MultiTurnManager.SendC_RollFinish(m_MeScore, remainPins);
        if (knockdownPins.Count > 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_totalscore", 1.0f);
        }
        m_Fsm.ChangeState(State.RollFinish);
    }

    /// <summary>
    /// Hides the ball and waits 1.5 s before deciding what happens next. If IsTurnEnd reports the
    /// turn finished, the rack is torn down and the turn finish is sent. Otherwise the player rolls
    /// again: on the pins still standing, or on a fresh rack of ten when none are left.
    /// </summary>
    IEnumerator RollFinish_Enter()
    {
        if (m_BallController != null)
        {
            m_BallController.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(1.5f);

        int frame = m_MultiTurnManager.GetFrame();
        if (m_MeScore.IsTurnEnd(frame))
        {
            // 2번 굴림이 끝나고, 핀이 모두 쓰러지면 핀 초기화 시켜준다.
            for (int i = 0; i < m_Pins.Count; ++i)
            {
                PhotonView view = m_Pins[i].GetComponent<PhotonView>();
                if (view.IsMine)
                {
                    PhotonNetwork.Destroy(m_Pins[i].GetComponent<PhotonView>());
                }
            }
            m_Pins.Clear();

            m_MultiTurnManager.SendC_TurnFinish();
        }
        else
        {
            if (m_Pins.Count > 0)
            {
                // Pins remain standing, so the same player rolls again at them.
                m_Fsm.ChangeState(State.UserInput);
            }
            else
            {
                for (int i = 0; i < m_Pins.Count; ++i)
                {
                    PhotonNetwork.Destroy(m_Pins[i].GetComponent<PhotonView>());
                }
                m_Pins.Clear();
                // The turn continues with no pins standing, so a fresh rack is built before the
                // next roll.
                CreateMultiPins();

                m_Fsm.ChangeState(State.UserInput);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Waits one second, ends the game and pushes the result view. If the opponent is still in the
    /// room, their score is deserialized from the JSON in their "PS" custom property, and the
    /// totals decide whether win, lose or draw analytics are sent. If no other player is left, the
    /// result is a forced win against an empty score.
    /// </summary>
    IEnumerator GameFinish_Enter()
    {
        m_CameraController.Init(null);

        yield return new WaitForSeconds(1f);

        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();

        UserInfo opponet = m_MultiTurnManager.Opponet;

        UIMultiResult multiResult = (UIMultiResult)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiResult));
        if (PhotonNetwork.PlayerListOthers.Length > 0)
        {
            string scoreStr = (string)PhotonNetwork.PlayerListOthers[0].CustomProperties["PS"];
            BowlingScore opponetScore = JsonConvert.DeserializeObject<BowlingScore>(scoreStr);
            multiResult.SetResult(m_MeScore, opponetScore, opponet, m_MultiTable);

            if (m_MeScore.TotalScore > opponetScore.TotalScore)
            {
                UtilAnalytics.MultiWin(m_MultiTable.id, m_MeScore.TotalScore, opponetScore.TotalScore);
            }
            else if (m_MeScore.TotalScore < opponetScore.TotalScore)
            {
                UtilAnalytics.MultiLose(m_MultiTable.id, m_MeScore.TotalScore, opponetScore.TotalScore);
            }
            else
            {
                UtilAnalytics.MultiDraw(m_MultiTable.id, m_MeScore.TotalScore, opponetScore.TotalScore);
            }
        }
        else
        {
            // 강제 승리
            BowlingScore emptyBowlingScore = new BowlingScore();
            multiResult.SetResultForceWin(m_MeScore, emptyBowlingScore, opponet, m_MultiTable);

            UtilAnalytics.MultiWin(m_MultiTable.id, m_MeScore.TotalScore, emptyBowlingScore.TotalScore);

        }

        yield return null;
    }

    /// <summary>
    /// Forfeit path. Unlike GameFinish it has no delay; it removes the play view and reports a
    /// forced loss against an empty opponent score.
    /// </summary>
    void GameFinishByMe_Enter()
    {
        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();

        m_CameraController.Init(null);

        UserInfo opponet = m_MultiTurnManager.Opponet;
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(m_UIMultiPlay);
        UIMultiResult multiResult = (UIMultiResult)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiResult));

        BowlingScore opponetScore = new BowlingScore();
        multiResult.SetResultForceLose(m_MeScore, opponetScore, opponet, m_MultiTable);

        UtilAnalytics.MultiLose(m_MultiTable.id, m_MeScore.TotalScore, opponetScore.TotalScore);

    }

    /// <summary>
    /// Handles the arrival of the opponent's profile. It fills both opponent panels, ends the
    /// matching animation in the start view pushed by Loading_Enter and registers OnResultMultiFee
    /// as that view's callback.
    /// </summary>
    void OnRecvUserInfo(UserInfo opponetInfo)
    {
        m_UIMultiPlay.top.SetOpponet(opponetInfo);
        m_UIMultiPlay.SetOpponet(opponetInfo);
       
        UIMultiStart uiStart = (UIMultiStart)SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMultiStart)) ;
        uiStart.MatchEnd(opponetInfo);
        uiStart.RetCallback = OnResultMultiFee;
        

    }

    void OnRecvOpponetItemsSlots(List<ItemInventory.ItemSlot> slots)
    {
        ChangeOpponetItem(slots);
        
    }

    /// <summary>
    /// The message content is not read; the callback only signals that this client is ready.
    /// </summary>
    void OnResultMultiFee(Dictionary<string, object> message)
    {
       

        m_MultiTurnManager.SendC_Ready();
    }

    void OnRecvFrameStart(int frame)
    {
        m_UIMultiPlay.SetCurFrame(frame);
    }

    /// <summary>
    /// Every turn starts from a clean slate: owned pins and the owned ball are destroyed, and both
    /// references are dropped. The turn player then builds a rack, applies its items (which
    /// instantiates its ball), sets its lane and enters UserInput. The other client sets the
    /// opponent's lane and waits.
    /// </summary>
    void OnRecvTurnStart(int turnPlayer)
    {
        for (int i = 0; i < m_Pins.Count; ++i)
        {
            PhotonView view = m_Pins[i].GetComponent<PhotonView>();
            if (view.IsMine)
            {
                PhotonNetwork.Destroy(m_Pins[i].GetComponent<PhotonView>());
            }
        }
        m_Pins.Clear();

        if (m_BallController != null)
        {
            PhotonView view = m_BallController.GetComponent<PhotonView>();
            if (view.IsMine)
            {
                PhotonNetwork.Destroy(m_BallController.GetComponent<PhotonView>());
            }
            // The reference is dropped even when the ball is not owned. OnRecvRollBall relies on a
            // null reference to look up the opponent's ball by tag.
            m_BallController = null;
        }

        if (PhotonNetwork.LocalPlayer.ActorNumber == turnPlayer)
        {
            User user = SingletonMonoBehaviour<AppManager>.Instance.User;
            CreateMultiPins();

            ChangeMeItem(user.inventory.ItemSlots);

            m_UIMultiPlay.ShowToastTop(UtilLocal.Get(119));
            m_UIMultiPlay.SetTurnMe(m_MultiTurnManager.GetFrame());

            // ChangeMeItem skips slots without an ItemTable and so never resets the lane. This
            // lookup ensures the default lane is restored when no lane item is equipped.
            ItemInventory.ItemSlot slotLane = user.inventory.GetSlot(ItemType.Lane);
            if (slotLane.ItemTable != null)
            {
                ChangeLane(slotLane.ItemTable.ResourceName);
            }
            else
            {
                ChangeDefaultLane();
            }

            m_Fsm.ChangeState(State.UserInput);
        }
        else
        {
            m_UIMultiPlay.ShowToastTop(UtilLocal.Get(118));
            m_UIMultiPlay.SetTurnOpponet(m_MultiTurnManager.GetFrame());

            ItemInventory.ItemSlot slotLane = m_MultiTurnManager.GetOpponetSlot(ItemType.Lane);
            if (slotLane.ItemTable != null)
            {
                ChangeLane(slotLane.ItemTable.ResourceName);
            }
            else
            {
                ChangeDefaultLane();
            }
            m_Fsm.ChangeState(State.OpponetTurnWaiting);
        }

        m_UIMultiPlay.InitPins();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_turnchange", 1);

    }

    /// <summary>
    /// When all is false, the next turn starts directly. When all is true and an opponent is
    /// present, the game ends only if both scores report the game over at the current frame; a
    /// missing "PS" property keeps the game going. Otherwise a new frame is started. With no other
    /// player left, nothing is sent.
    /// </summary>
    void OnRecvTurnFinish(bool all)
    {
        if (all == false)
        {
            m_MultiTurnManager.SendM_TurnStart();
        }
        else if (PhotonNetwork.PlayerListOthers.Length > 0)
        {
            Player op = PhotonNetwork.PlayerListOthers[0];
            BowlingScore opponetScore = null;

            if (op.CustomProperties.ContainsKey("PS") == true)
            {
                string scoreStr = (string)PhotonNetwork.PlayerListOthers[0].CustomProperties["PS"];
                opponetScore = JsonConvert.DeserializeObject<BowlingScore>(scoreStr);
            }

            if (m_MeScore.IsGameEnd(m_MultiTurnManager.GetFrame()) &&
                opponetScore != null && 
                opponetScore.IsGameEnd(m_MultiTurnManager.GetFrame()))
            {
                m_MultiTurnManager.SendM_GameEnd();
            }
            else
            {
                StartCoroutine(CoFrameStart());
            }
        }
    }

    /// <summary>
    /// Announces the frame, then waits one second before starting the turn so the frame change can
    /// be shown first.
    /// </summary>
    IEnumerator CoFrameStart()
    {
        m_MultiTurnManager.SendM_FrameStart();

        yield return new WaitForSeconds(1);

        m_MultiTurnManager.SendM_TurnStart();

        yield return null;
    }

    /// <summary>
    /// Both clients start the countdown. isMe selects which timer is shown, and the waiting side
    /// moves its camera to the waiting view.
    /// </summary>
    void OnRecvRollStart(bool isMe)
    {
        m_CheckTimer = true;
        m_UIMultiPlay.ShowTimer(true, isMe);

        if (!isMe) {
            m_CameraController.OpponetWaiting();
        }
    }

    /// <summary>
    /// Stops the countdown. A client without its own ball is the waiting side, so it finds the
    /// opponent's ball by the "Ball" tag and follows it.
    /// </summary>
    void OnRecvRollBall()
    {
        m_CheckTimer = false;
        m_UIMultiPlay.ShowTimer(false, true);
        
        m_UIMultiPlay.score.SetActive(false);

        if (m_BallController == null )
        {
            GameObject go = GameObject.FindWithTag("Ball");
            if (go != null )
            {
                m_CameraController.OpponetMove(go.transform);
            }
        }
    }

    /// <summary>
    /// Ignores the message while the frame is 0. Otherwise it updates the score panel of whoever
    /// rolled and shows the knock-down popup. For the local player's rolls it also counts spares,
    /// and strikes across the Strike1 to Strike6 range, which relies on the order of the enum
    /// values. A Normal result updates the pin indicator.
    /// </summary>
    void OnRecvRollFinish(int playerId, BowlingScore bowlingScore, List<int> remainPins)
    {
        int frame = m_MultiTurnManager.GetFrame();
        if (frame == 0) // 아직 아무도 안굴림.
        {
            return;
        }

        if (PhotonNetwork.LocalPlayer.ActorNumber == playerId)
        {
            m_UIMultiPlay.SetMeScore(bowlingScore);
        }
        else
        {
            m_UIMultiPlay.SetOpponetScore(bowlingScore);
        }

        BowlingScore.KnockDown knockDown = bowlingScore.GetKnockDown(frame);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDown(knockDown,
                                                                             bowlingScore.GetFrameLastScore(frame),
                                                                             bowlingScore.TotalScore);
        if (PhotonNetwork.LocalPlayer.ActorNumber == playerId)
        {
            History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
            if (knockDown == BowlingScore.KnockDown.Spare)
            {
                history.multi.spareCount++;
            }
            else if (knockDown >= BowlingScore.KnockDown.Strike1 &&
                knockDown <= BowlingScore.KnockDown.Strike6)
            {
                history.multi.strikeCount++;
            }
        }

        if (knockDown == BowlingScore.KnockDown.Normal)
        {
            List<int> frameScore = bowlingScore.GetFrameScore(frame);

            if (frameScore.Count > 0)
            {
                // The last entry of the frame's score list is this roll's count; for example, [7,
                // 2] gives 2.
                int lastScore = frameScore[frameScore.Count - 1];

                m_UIMultiPlay.SetPins(remainPins, lastScore);
            }
        }

        m_UIMultiPlay.score.SetActive(true);
    }

    void OnRecvGameEnd()
    {
        m_Fsm.ChangeState(State.GameFinish);
    }

    /// <summary>
    /// Joins a random room whose "uid" property equals the table id. An expected max of 0 places no
    /// limit on room size. Matching is entered right away, so the 8-second timer starts counting
    /// from the join request.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        ExitGames.Client.Photon.Hashtable props =
            new ExitGames.Client.Photon.Hashtable
            {
                {"uid", m_MultiTable.id}
            };

        PhotonNetwork.JoinRandomRoom(props, 0);
        m_Fsm.ChangeState(State.Matching);
    }
    /// <summary>
    /// The client that joins a full room sends its info here, and the master sends its info in
    /// OnPlayerEnteredRoom, so each side sends once.
    /// </summary>
    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.CurrentRoom.PlayerCount == 2 &&
            PhotonNetwork.IsMasterClient == false)
        {
            User user = SingletonMonoBehaviour<AppManager>.Instance.User;
            m_MultiTurnManager.SendC_UserInfo(user.info, user.inventory.ItemSlots);
        }
    }

    /// <summary>
    /// No matching room exists, so one is created with a server-assigned name. Listing "uid" in
    /// CustomRoomPropertiesForLobby exposes it to the lobby, which lets the filter in
    /// JoinRandomRoom find this room.
    /// </summary>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        RoomOptions opt = new RoomOptions();

        string[] uid = new string[1];
        uid[0] = "uid";
        opt.CustomRoomPropertiesForLobby = uid;

        ExitGames.Client.Photon.Hashtable prop = new ExitGames.Client.Photon.Hashtable();
        prop.Add("uid", m_MultiTable.id);

        opt.CustomRoomProperties = prop;
        opt.MaxPlayers = 2;

        PhotonNetwork.CreateRoom(null, opt);
    }

    /// <summary>
    /// Once the second player arrives, the master sends its info and closes and hides the room so
    /// it leaves random matchmaking.
    /// </summary>
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        if (PhotonNetwork.CurrentRoom.PlayerCount == 2 &&
            PhotonNetwork.IsMasterClient == true)
        {
            User user = SingletonMonoBehaviour<AppManager>.Instance.User;
            m_MultiTurnManager.SendC_UserInfo(user.info, user.inventory.ItemSlots);

            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // A player leaving mid-game ends the match here, which gives the remaining player a forced
        // win; a match already ended, or forfeited by this player, stays as it is.
        if (m_Fsm.State != State.GameFinish && m_Fsm.State != State.GameFinishByMe)
        {
            // The opponent's name is read from the turn manager, which still holds it after the
            // player has left.
            UserInfo opponet = m_MultiTurnManager.Opponet;
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(opponet.UserName + UtilLocal.Get(126));

            m_Fsm.ChangeState(State.GameFinish);
        }
    }

    /// <summary>
    /// Instantiates one networked pin at each position from Get10PinPositions. Pin numbers are
    /// 1-based in list order, so the third position gets PinNumber 3. These numbers are what
    /// CoCalcScore reports as remaining.
    /// </summary>
    void CreateMultiPins()
    {
        List<Vector3> pos = Get10PinPositions();
        for (int i = 0; i < pos.Count; ++i)
        {
            GameObject pin = PhotonNetwork.Instantiate("Pin/Item_Pin_01", pos[i], Quaternion.identity, 0);
            PinController pc = pin.GetComponent<PinController>();
            pc.PinNumber = (i + 1);
            pc.Init();

            m_Pins.Add(pc);
        }
    }

    /// <summary>
    /// Records when the app pauses. On resume, unless the match has already finished, a pause of 5
    /// seconds or more forfeits the match. Every such resume then replaces any open message box
    /// with a notice, even after a short pause. For example, a 7-second pause during UserInput
    /// leads to GameFinishByMe and then the notice.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            m_PauseStartTime = DateTime.Now;

        }

        if (pause == false &&
            m_Fsm.State != State.GameFinishByMe &&
            m_Fsm.State != State.GameFinish)
        {
            TimeSpan diff = DateTime.Now - m_PauseStartTime;
            if (diff.TotalSeconds >= 5 && 
                m_Fsm.State != State.GameFinishByMe) 
            {
                m_Fsm.ChangeState(State.GameFinishByMe);
            }

            UIMessageBox uiMessageBox = (UIMessageBox)SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMessageBox));
            if (uiMessageBox != null)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(uiMessageBox);
            }

            // The notice needs no action; OK only closes it.
            Action onOK = () => { };
            SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(99), onOK);
        }
    }

    /// <summary>
    /// Escape behaves according to the front view. On the play view it asks to confirm a forfeit,
    /// and on the result view it asks to confirm a return to the lobby. During matching it leaves
    /// at once when this client is alone in a room or not yet in one, and does nothing once an
    /// opponent has joined. Any other view just goes back.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UIMultiPlay))
            {
                Action confirm = () =>
                {
                    m_Fsm.ChangeState(State.GameFinishByMe);
                };

                Action cancel = () =>
                {
                };

                SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(53), confirm, cancel);
            }
            else if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UIMultiResult))
            {
                Action confirm = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                    SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
                    SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                };

                Action cancel = () =>
                {
                };
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(76), confirm, cancel);
            }
            else if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UIMultiStart))
            {
                if (PhotonNetwork.CurrentRoom != null)
                {
                    if (PhotonNetwork.CurrentRoom.PlayerCount <= 1)
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiRooms));
                        SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                    }
                }
                else
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
                    SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiRooms));
                    SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                }
            }
            else
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
            }
        }
    }

}
