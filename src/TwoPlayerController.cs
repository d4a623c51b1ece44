/*
 * Runs a five-frame match against a computer opponent as a chain of state machine states that hand
 * off to each other. StartGame checks the fee, Loading opens the match screens and loads the
 * table's scene, and the scene-loaded callback moves to GameStart, which "finds" the computer.
 * After that, each frame runs the player's turn and then the computer's. A turn goes from aiming
 * through rolling and scoring to RollFinish, which chooses the next turn, the next frame or the
 * end of the game. m_IsMeTurn, m_Frame and m_Pins are shared across these states and decide which
 * score a roll is added to and which pins are still standing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The match against the computer on one device, with MultiPin10Controller's frames, fee and
/// screens. In each frame the player rolls first, then the computer, whose roll knocks down a
/// random number of the standing pins.
/// </summary>
public class TwoPlayerController : BaseGameController
{
    /// <summary>
    /// Frames per side. The same count goes to both scores and to the match screen, so the two
    /// score cards line up frame for frame.
    /// </summary>
    const int TOTAL_FRAME = 5;
    /// <summary>
    /// Seconds each side has per roll. It drives the player's countdown, the forced shot when time
    /// runs out, and the computer's timer display.
    /// </summary>
    const float ROLL_LIMIT = 20f;
    // The computer's name (strings.json).
    const int BOT_NAME_TEXT_ID = 1110;

    MultiTable m_MultiTable = null;
    UIMultiPlay m_UIMultiPlay = null;
    /// <summary>
    /// The computer's score card, kept apart from the player's m_MeScore; m_IsMeTurn chooses
    /// between the two.
    /// </summary>
    BowlingScore m_BotScore = new BowlingScore();
    // Null until the computer is matched; the fee is taken then.
    UserInfo m_BotInfo = null;
    /// <summary>
    /// Starts at 0, and every FrameStart increments it before use, so the first frame played is 1.
    /// It stays the same across both turns of a frame.
    /// </summary>
    int m_Frame = 0;
    /// <summary>
    /// Chooses whose score card KnockDownPins writes to and which state RollFinish returns to.
    /// </summary>
    bool m_IsMeTurn = false;
    /// <summary>
    /// Time.time when the current turn began; both timers count down from this value.
    /// </summary>
    float m_TurnStartTime = 0f;

    /// <summary>
    /// Id -1 (the lobby's button) plays on the first table.
    /// </summary>
    public override void StartGame(int id)
    {
        // A new runner is added on each start, and DestroyGame removes it again, so two games
        // never drive the same object.
        MonsterLove.StateMachine.StateMachineRunner runner = gameObject.AddComponent<MonsterLove.StateMachine.StateMachineRunner>();
        m_Fsm = runner.Initialize<State>(this);

        TableManager tableManager = SingletonMonoBehaviour<TableManager>.Instance;
        // Any other id is looked up directly in the multi table.
        m_MultiTable = id == -1 ? tableManager.GetMultiFirst() : tableManager.GetMulti(id);
        // The fee is compared against the player's gold here, but no gold is taken at this point.
        if (SingletonMonoBehaviour<AppManager>.Instance.User.info.Gold < m_MultiTable.fee)
        {
            // Too little gold for the fee: no match; the gold box offers the shop, or goes back to the lobby.
            UIViewManager viewManager = SingletonMonoBehaviour<UIViewManager>.Instance;
            viewManager.ShowGoldMessageBox(() =>
            {
                viewManager.RemoveAll();
                viewManager.Bottom.SetCategory(UIBottom.Category.Shop);
                SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
            }, () =>
            {
                viewManager.RemoveAll();
                viewManager.PushView(typeof(UILobby));
                SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
            });
            return;
        }
        // Both score cards are set up identically so the result screen can compare them frame by
        // frame.
        m_MeScore.Init(TOTAL_FRAME, 10);
        m_BotScore.Init(TOTAL_FRAME, 10);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_matchloading");
        m_Fsm.ChangeState(State.Loading);
    }

    //-----------------------------------------------------------------------
    public override void DestroyGame()
    {
        // Stops a pending computer roll or score count before the pins and the ball they use are
        // destroyed.
        StopAllCoroutines();
        ClearPins();
        if (m_BallController != null)
        {
            Destroy(m_BallController.gameObject);
            m_BallController = null;
        }

        MonsterLove.StateMachine.StateMachineRunner runner = GetComponent<MonsterLove.StateMachine.StateMachineRunner>();
        if (runner != null)
        {
            Destroy(runner);
        }

        if (m_UIMultiPlay != null)
        {
            // The callback is cleared first so the view cannot call back into a controller that is
            // going away.
            m_UIMultiPlay.OnItemChanged = null;
            SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(m_UIMultiPlay);
        }
    }

    //-----------------------------------------------------------------------
    void Loading_Enter()
    {
        UIViewManager viewManager = SingletonMonoBehaviour<UIViewManager>.Instance;
        m_UIMultiPlay = viewManager.PushView(typeof(UIMultiPlay)) as UIMultiPlay;
        m_UIMultiPlay.Init(TOTAL_FRAME);
        m_UIMultiPlay.OnItemChanged = OnItemChanged;
        // Cancelling from the match screen takes the same path as confirming the back-button
        // dialog: a forced loss.
        m_UIMultiPlay.OnCancecl = () => m_Fsm.ChangeState(State.GameFinishByMe);
        // The pot shown is twice the table fee; for example, a fee of 100 shows 200.
        m_UIMultiPlay.top.SetTotalFee(m_MultiTable.fee * 2);

        UIMultiStart uiStart = (UIMultiStart)viewManager.PushView(typeof(UIMultiStart));
        uiStart.MatchingStart(m_MultiTable);

        // Subscribes before the load starts so the callback is there when the new scene finishes
        // loading.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(m_MultiTable.resourceName);
    }

    //-----------------------------------------------------------------------
    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Unsubscribes at once so a later scene load cannot start this match again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        m_Fsm.ChangeState(State.GameStart);
    }

    /// <summary>
    /// The computer is "found" after a short search, as an online opponent would be.
    /// </summary>
    IEnumerator GameStart_Enter()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        m_UIMultiPlay.SetMe(user.info);
        m_UIMultiPlay.top.SetMe(user.info);
        SaveDefaultLane();
        SpawnBall();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMRandom(new List<string> { "bgm_ingame1", "bgm_ingame2", "bgm_ingame3", "bgm_ingame4" });

        yield return new WaitForSeconds(2f);

        // The computer takes the player's level and country and only gets its own name from the
        // text table.
        m_BotInfo = new UserInfo { UserName = UtilLocal.Get(BOT_NAME_TEXT_ID), Level = user.info.Level, Country = user.info.Country };
        m_UIMultiPlay.top.SetOpponet(m_BotInfo);
        m_UIMultiPlay.SetOpponet(m_BotInfo);

        UIMultiStart uiStart = (UIMultiStart)SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMultiStart));
        uiStart.MatchEnd(m_BotInfo);
        // Frames begin only when the start screen reports back, not when the search ends.
        uiStart.RetCallback = (message) => m_Fsm.ChangeState(State.FrameStart);
    }

    //-----------------------------------------------------------------------
    IEnumerator FrameStart_Enter()
    {
        m_Frame++;
        m_UIMultiPlay.SetCurFrame(m_Frame);

        // The frame number shows for a second before the turn begins.
        yield return new WaitForSeconds(1f);

        // The player always rolls first in every frame.
        StartTurn(true);
    }

    /// <summary>
    /// Each turn starts on a fresh rack of ten.
    /// </summary>
    void StartTurn(bool isMe)
    {
        m_IsMeTurn = isMe;
        // CreatePins clears the previous rack, so each turn starts from exactly ten pins, whatever
        // the last turn left standing.
        CreatePins();
        m_UIMultiPlay.InitPins();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_turnchange", 1f);

        if (isMe)
        {
            m_UIMultiPlay.ShowToastTop(UtilLocal.Get(119));
            m_UIMultiPlay.SetTurnMe(m_Frame);
            // The player's equipped lane item is shown on their turn, and the default lane on the
            // computer's.
            ChangeMeLane();
            m_Fsm.ChangeState(State.UserInput);
        }
        else
        {
            m_UIMultiPlay.ShowToastTop(UtilLocal.Get(118));
            m_UIMultiPlay.SetTurnOpponet(m_Frame);
            ChangeDefaultLane();
            m_Fsm.ChangeState(State.OpponetTurnWaiting);
        }
    }

    //-----------------------------------------------------------------------
    void UserInput_Enter()
    {
        ReadyBall();
        // Restarting the clock here means a second roll within the same turn gets the full limit
        // again.
        m_TurnStartTime = Time.time;
        m_UIMultiPlay.ShowTimer(true, true);
        m_UIMultiPlay.SetActiveItemChange(true);
    }

    //-----------------------------------------------------------------------
    void UserInput_Update()
    {
        // Once the player's input produces a shot, the timer checks below are skipped for this
        // update.
        if (UpdateInput())
        {
            m_Fsm.ChangeState(State.Rolling);
            return;
        }

        // For example, 5 s after the turn start this gives 15, and after the limit it stays at 0.
        float remain = GetRemainingSeconds();
        m_UIMultiPlay.SetMeTimer(remain, ROLL_LIMIT);
        // The last result stays on screen for the first two seconds.
        if (remain <= ROLL_LIMIT - 2f)
        {
            // With a 20 s limit, this hides the score once 18 s or less remain.
            m_UIMultiPlay.score.SetActive(false);
        }
        // Out of time, the ball goes left or right with equal odds, so the turn always ends.
        if (remain <= 0f)
        {
            // The x part of ±1 angles the shot sideways, while z 2 sends it down the lane.
            m_BallController.Shot(new Vector3(Random.value > 0.5f ? 1f : -1f, 0f, 2f));
            m_Fsm.ChangeState(State.Rolling);
        }
    }

    //-----------------------------------------------------------------------
    void Rolling_Enter()
    {
        // Equipment changes are locked while the ball is moving, which keeps OnItemChanged from
        // respawning it mid-roll.
        m_UIMultiPlay.SetActiveItemChange(false);
        m_UIMultiPlay.ShowTimer(false);
        m_UIMultiPlay.score.SetActive(false);
        m_CameraController.Shot(m_BallController.transform);
        InitSpin();
    }

    //-----------------------------------------------------------------------
    void Rolling_Update()
    {
        UpdateSpin();
    }

    //-----------------------------------------------------------------------
    public override void HitGutter()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(105));
        m_CameraController.HitGutter();
    }

    //-----------------------------------------------------------------------
    public override void StopCamera()
    {
        m_CameraController.Stop();
    }

    /// <summary>
    /// The first pin hit or the lane end starts the count; a pin hit waits for the pins to settle.
    /// </summary>
    public override void HitFirstPin()
    {
        m_CameraController.HitPin();
        // The move to CalcScore happens before the coroutine starts, so whichever of this and
        // HitEnd comes second finds a different state and is ignored.
        if (m_Fsm.State == State.Rolling)
        {
            m_Fsm.ChangeState(State.CalcScore);
            StartCoroutine(CoCalcScore(true));
        }
    }

    //-----------------------------------------------------------------------
    public override void HitEnd()
    {
        if (m_Fsm.State == State.Rolling)
        {
            m_Fsm.ChangeState(State.CalcScore);
            StartCoroutine(CoCalcScore(false));
        }
    }

    //-----------------------------------------------------------------------
    IEnumerator CoCalcScore(bool isDelay)
    {
        if (isDelay)
        {
            // Only pin hits wait, so falling pins can settle before they are counted.
            yield return new WaitForSeconds(2f);
        }

        m_BallController.Despawn();
        m_BallController.Init();
        m_BallController.gameObject.SetActive(false);

        // Only pins that report themselves down count; any others are reset and stay in the rack.
        KnockDownPins(m_Pins.FindAll(pin => pin.IsKnockDown()));
    }

    //-----------------------------------------------------------------------
    void OpponetTurnWaiting_Enter()
    {
        m_CameraController.OpponetWaiting();
        m_TurnStartTime = Time.time;
        m_UIMultiPlay.ShowTimer(true, false);
        StartCoroutine(CoBotRoll());
    }

    //-----------------------------------------------------------------------
    void OpponetTurnWaiting_Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_UIMultiPlay.ShowToastWarningOpponetTurn(Input.mousePosition);
        }
        m_UIMultiPlay.SetOpponetTimer(GetRemainingSeconds(), ROLL_LIMIT);
    }

    /// <summary>
    /// After a short wait the computer knocks down a random number of the standing pins.
    /// </summary>
    IEnumerator CoBotRoll()
    {
        // The float overload of Random.Range can return any value from 1.5 to 3 s.
        yield return new WaitForSeconds(Random.Range(1.5f, 3f));

        m_UIMultiPlay.ShowTimer(false);
        m_UIMultiPlay.score.SetActive(false);

        List<PinController> knocked = new List<PinController>(m_Pins);
        // The int overload excludes its maximum, so with 7 pins standing the computer knocks down
        // 0 to 7 pins.
        int count = Random.Range(0, m_Pins.Count + 1);
        while (knocked.Count > count)
        {
            // Removes random pins from the copy until only the chosen count is left in it.
            knocked.RemoveAt(Random.Range(0, knocked.Count));
        }
        KnockDownPins(knocked);
    }

    /// <summary>
    /// Removes the knocked pins, resets the standing ones and scores the roll for the turn player.
    /// </summary>
    void KnockDownPins(List<PinController> knocked)
    {
        for (int i = 0; i < knocked.Count; ++i)
        {
            Destroy(knocked[i].gameObject);
        }
        // knocked.Contains still matches the destroyed pins here, because Unity destroys objects
        // only after the current update.
        m_Pins.RemoveAll(knocked.Contains);
        List<int> remainPins = new List<int>();
        for (int i = 0; i < m_Pins.Count; ++i)
        {
            // Standing pins are reset so the next roll in the same turn starts from upright pins.
            m_Pins[i].Init();
            remainPins.Add(m_Pins[i].PinNumber);
        }

        BowlingScore score = m_IsMeTurn ? m_MeScore : m_BotScore;
        // The roll is added to the frame of the side whose turn it is.
        score.AddScore(m_Frame, knocked.Count);
        if (m_IsMeTurn)
        {
            m_UIMultiPlay.SetMeScore(score);
        }
        else
        {
            m_UIMultiPlay.SetOpponetScore(score);
        }

        BowlingScore.KnockDown knockDown = score.GetKnockDown(m_Frame);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDown(knockDown, score.GetFrameLastScore(m_Frame), score.TotalScore);
        if (m_IsMeTurn)
        {
            History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
            // Spare and strike counts go into the player's history only, never for the computer.
            if (knockDown == BowlingScore.KnockDown.Spare)
            {
                history.multi.spareCount++;
            }
            else if (knockDown >= BowlingScore.KnockDown.Strike1 && knockDown <= BowlingScore.KnockDown.Strike6)
            {
                history.multi.strikeCount++;
            }
        }
        if (knockDown == BowlingScore.KnockDown.Normal)
        {
            // The diagram of remaining pins is shown only for an ordinary roll, not for a strike
            // or spare.
            m_UIMultiPlay.SetPins(remainPins, knocked.Count);
        }
        m_UIMultiPlay.score.SetActive(true);
        if (knocked.Count > 0)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_totalscore", 1f);
        }

        m_Fsm.ChangeState(State.RollFinish);
    }

    /// <summary>
    /// After the player's turn the computer plays the same frame; after the computer's, the next
    /// frame starts or, when both have finished the last one, the game ends.
    /// </summary>
    IEnumerator RollFinish_Enter()
    {
        yield return new WaitForSeconds(1.5f);

        BowlingScore score = m_IsMeTurn ? m_MeScore : m_BotScore;
        // Whether the turn has ended is decided by the turn player's own score card.
        if (score.IsTurnEnd(m_Frame))
        {
            if (m_IsMeTurn)
            {
                // The computer now plays the same frame; m_Frame is not advanced here.
                StartTurn(false);
            }
            else if (m_MeScore.IsGameEnd(m_Frame) && m_BotScore.IsGameEnd(m_Frame))
            {
                m_Fsm.ChangeState(State.GameFinish);
            }
            else
            {
                m_Fsm.ChangeState(State.FrameStart);
            }
        }
        else
        {
            // A cleared rack within the turn (the last frame's bonus rolls) is set up again.
            if (m_Pins.Count == 0)
            {
                CreatePins();
                m_UIMultiPlay.InitPins();
            }
            // Goes back to the same side's input or waiting state, with a fresh timer.
            m_Fsm.ChangeState(m_IsMeTurn ? State.UserInput : State.OpponetTurnWaiting);
        }
    }

    //-----------------------------------------------------------------------
    IEnumerator GameFinish_Enter()
    {
        // Detaches the camera from the ball before the result screen appears.
        m_CameraController.Init(null);

        yield return new WaitForSeconds(1f);

        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();
        UIMultiResult multiResult = (UIMultiResult)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiResult));
        multiResult.SetResult(m_MeScore, m_BotScore, m_BotInfo, m_MultiTable);
    }

    /// <summary>
    /// Leaving the match counts as a loss.
    /// </summary>
    void GameFinishByMe_Enter()
    {
        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();
        m_CameraController.Init(null);

        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(m_UIMultiPlay);
        UIMultiResult multiResult = (UIMultiResult)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiResult));
        // The computer gets an empty score card, so the result is always a loss for the player.
        multiResult.SetResultForceLose(m_MeScore, new BowlingScore(), m_BotInfo, m_MultiTable);
    }

    /// <summary>
    /// Equipment changed in the match applies while the player aims.
    /// </summary>
    void OnItemChanged()
    {
        if (m_Fsm.State == State.UserInput)
        {
            // The ball is rebuilt with the newly equipped ball item. SpawnBall leaves it inactive,
            // so ReadyBall runs last to show it and reset aiming.
            SpawnBall();
            ChangeMeLane();
            ReadyBall();
        }
    }

    //-----------------------------------------------------------------------
    void SpawnBall()
    {
        if (m_BallController != null)
        {
            // Only one ball exists at a time; the old one is destroyed before the new one is made.
            Destroy(m_BallController.gameObject);
        }
        ItemInventory.ItemSlot slot = SingletonMonoBehaviour<AppManager>.Instance.User.inventory.GetSlot(ItemType.Ball);
        GameObject go = SingletonMonoBehaviour<ResourceManager>.Instance.LoadAndInstantiate($"Ball/{slot.ItemTable.ResourceName}", null, false);
        m_BallController = go.GetComponent<BallController>();
        // The ball stays hidden until ReadyBall shows it on the player's turn.
        m_BallController.gameObject.SetActive(false);
    }

    //-----------------------------------------------------------------------
    void ReadyBall()
    {
        m_BallController.Init();
        m_BallController.gameObject.SetActive(true);
        m_CameraController.Init(m_BallController.transform);
        InitInput(m_BallController.transform.position.y);
    }

    //-----------------------------------------------------------------------
    void ChangeMeLane()
    {
        ItemInventory.ItemSlot slot = SingletonMonoBehaviour<AppManager>.Instance.User.inventory.GetSlot(ItemType.Lane);
        // With no lane item equipped, the player plays on the default lane as well.
        if (slot.ItemTable != null)
        {
            ChangeLane(slot.ItemTable.ResourceName);
        }
        else
        {
            ChangeDefaultLane();
        }
    }

    //-----------------------------------------------------------------------
    float GetRemainingSeconds()
    {
        // Clamped at 0 so the displays and the timeout check never go negative.
        return Mathf.Max(0f, ROLL_LIMIT - (Time.time - m_TurnStartTime));
    }

    //-----------------------------------------------------------------------
    void CreatePins()
    {
        ClearPins();
        GameObject prefab = SingletonMonoBehaviour<ResourceManager>.Instance.LoadPrefab("Pin/Item_Pin_01");
        List<Vector3> pos = Get10PinPositions();
        for (int i = 0; i < pos.Count; ++i)
        {
            PinController pin = Instantiate(prefab, pos[i], Quaternion.identity).GetComponent<PinController>();
            // Pin numbers run from 1 to 10 in the order the positions are returned.
            pin.PinNumber = i + 1;
            pin.Init();
            m_Pins.Add(pin);
        }
    }

    //-----------------------------------------------------------------------
    void ClearPins()
    {
        for (int i = 0; i < m_Pins.Count; ++i)
        {
            // Destroyed pins compare equal to null in Unity, so pins already removed are skipped.
            if (m_Pins[i] != null)
            {
                Destroy(m_Pins[i].gameObject);
            }
        }
        m_Pins.Clear();
    }

    /// <summary>
    /// Back asks before leaving the match; during the search it returns to the lobby. The result
    /// screen handles back itself.
    /// </summary>
    void Update()
    {
        // Only the back key frame is handled here; all other frames return at once.
        if (Input.GetKeyDown(KeyCode.Escape) == false)
        {
            return;
        }

        UIViewManager viewManager = SingletonMonoBehaviour<UIViewManager>.Instance;
        UIView front = viewManager.GetFrontView();
        if (front is UIMultiPlay)
        {
            // The leave-match dialog has an empty cancel action, which keeps the match running.
            viewManager.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(53), () => m_Fsm.ChangeState(State.GameFinishByMe), () => { });
        }
        else if (front is UIMultiStart)
        {
            // Once the computer has been matched, back on the start screen does nothing.
            if (m_BotInfo == null)
            {
                viewManager.RemoveAll();
                viewManager.PushView(typeof(UILobby));
                SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
            }
        }
        else if (viewManager.Find(typeof(UIMultiResult)) == null)
        {
            // Any other front view steps back, unless a result screen is open anywhere in the
            // stack.
            viewManager.BackView();
        }
    }
}
