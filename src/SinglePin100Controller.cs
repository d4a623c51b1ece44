/*
 * Runs the 100-pin event as a MonsterLove state machine, whose runner calls the State_Enter and
 * State_Update methods by name. StartGame picks the table row and loads the map scene. When the
 * scene is ready, GameStart builds the play view, ball, lane and rack. Each roll then loops from
 * UserInput to RollFinish, and TurnFinish either opens the next frame or ends the game. The ball's
 * callbacks HitFirstPin and HitEnd end a roll. Inherited state shared by all the steps: the m_Pins
 * list, the m_MeScore keeper, the ball and the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The 100-pin event: the frames of SinglePin100Table 1 against racks of 100 pins, through
/// Loading, GameStart, FrameStart, UserInput, Rolling, CalcScore, RollFinish, TurnFinish and
/// GameFinish. At the end the gold of the highest goal reached is paid, the event's timer
/// restarts and the player returns to the lobby.
/// </summary>
public class SinglePin100Controller : BaseGameController
{
    /// <summary>
    /// Pins per rack as given to the score keeper; the rack itself is laid out from
    /// GetPin100Positions.
    /// </summary>
    private const int PIN_COUNT = 100;

    private SinglePin100Table m_Table;
    private UISinglePin100Play m_UIPlay;
    /// <summary>
    /// One-based frame number; reset in GameStart_Enter and raised only in TurnFinish_Enter.
    /// </summary>
    private int m_CurFrame = 1;

    //-----------------------------------------------------------------------
    public override void StartGame(int id)
    {
        // The loading screen covers the scene load and is stopped at the end of GameStart_Enter.
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowLoading();
        MonsterLove.StateMachine.StateMachineRunner runner =
            gameObject.AddComponent<MonsterLove.StateMachine.StateMachineRunner>();
        // Initialize binds this object's State_Enter and State_Update methods; DestroyGame removes
        // the runner again.
        m_Fsm = runner.Initialize<State>(this);

        // The lobby passes -1: the event has one table row.
        m_Table = SingletonMonoBehaviour<TableManager>.Instance.GetPin100(id > 0 ? id : 1);
        // m_Table must be set before this call, because Loading_Enter reads its mapResource.
        m_Fsm.ChangeState(State.Loading);
    }

    //-----------------------------------------------------------------------
    public override void DestroyGame()
    {
        // Unhooked here too, in case the game is destroyed before the scene finishes loading.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // DestroyPins skips entries Unity already destroyed, so it is safe after CalcScore has
        // removed pins.
        DestroyPins();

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

        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(m_UIPlay);
    }

    //-----------------------------------------------------------------------
    private void Loading_Enter()
    {
        // Hooked before LoadScene so the load's callback is not missed.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadScene(m_Table.mapResource);
    }

    //-----------------------------------------------------------------------
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Unhooked first so that a later scene load, such as the lobby, does not restart the game.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        m_Fsm.ChangeState(State.GameStart);
    }

    //-----------------------------------------------------------------------
    private void GameStart_Enter()
    {
        m_CurFrame = 1;
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;

        m_UIPlay = SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UISinglePin100Play)) as UISinglePin100Play;
        m_UIPlay.SetGameType(GameType.Pin100);
        // The score keeper is sized to the table's frame count and 100 pins before the play view
        // reads it.
        m_MeScore.Init(m_Table.frame, PIN_COUNT);
        m_UIPlay.Init(m_Table.frame, m_Table);

        ItemInventory.ItemSlot ballSlot = user.inventory.GetSlot(ItemType.Ball);
        ItemInventory.ItemSlot laneSlot = user.inventory.GetSlot(ItemType.Lane);
        // The ball prefab is found by the equipped ball's ResourceName under "Ball/" and placed
        // with no parent.
        GameObject go = SingletonMonoBehaviour<ResourceManager>.Instance.LoadAndInstantiate(
                                        "Ball/" + ballSlot.ItemTable.ResourceName, null, false);
        m_BallController = go.GetComponent<BallController>();
        // With no lane item equipped, the scene keeps its own lane material.
        if (laneSlot.ItemTable != null)
        {
            ChangeLane(laneSlot.ItemTable.ResourceName);
        }

        // keepCurrent: if one of these tracks is already playing, it goes on unchanged.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMRandom(new List<string>()
        {
            "bgm_ingame1", "bgm_ingame2", "bgm_ingame3", "bgm_ingame4"
        }, true);

        // The first rack is ready before FrameStart so the camera preview shows it.
        CreatePins();
        SingletonMonoBehaviour<UIViewManager>.Instance.StopLoading();
        m_Fsm.ChangeState(State.FrameStart);
    }

    /// <summary>
    /// The camera preview plays for 3 seconds before the frame starts.
    /// </summary>
    private IEnumerator FrameStart_Enter()
    {
        m_CameraController.Preview();
        yield return new WaitForSeconds(3f);

        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowFrameNotice(m_CurFrame.ToString());
        m_UIPlay.SetFrame(m_CurFrame);
        m_Fsm.ChangeState(State.UserInput);
    }

    //-----------------------------------------------------------------------
    private void UserInput_Enter()
    {
        // The ball is reset and shown for each roll; CalcScore hides it again.
        m_BallController.Init();
        m_BallController.gameObject.SetActive(true);
        m_CameraController.Init(m_BallController.transform);
        // Input is set up at the ball's height.
        InitInput(m_BallController.transform.position.y);
    }

    //-----------------------------------------------------------------------
    private void UserInput_Update()
    {
        // UpdateInput returns true once the throw is made.
        if (UpdateInput())
        {
            m_Fsm.ChangeState(State.Rolling);
        }
    }

    //-----------------------------------------------------------------------
    private void Rolling_Enter()
    {
        m_CameraController.Shot(m_BallController.transform);
        InitSpin();
        // The score panel stays hidden while the ball rolls; CoCalcScore shows it again.
        m_UIPlay.ActiveScore(false);
    }

    //-----------------------------------------------------------------------
    private void Rolling_Update()
    {
        UpdateSpin();
    }

    //-----------------------------------------------------------------------
    public override void HitGutter()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(105));
        m_CameraController.HitGutter02();
    }

    //-----------------------------------------------------------------------
    public override void StopCamera()
    {
        m_CameraController.Stop();
    }

    /// <summary>
    /// The first of a pin hit or the lane end scores the roll; a pin hit waits 2 s for the pins
    /// to fall.
    /// </summary>
    public override void HitFirstPin()
    {
        // The camera reacts to every pin hit, but only the first hit while Rolling scores the
        // roll.
        m_CameraController.HitPin();
        if (m_Fsm.State == State.Rolling)
        {
            // The state changes before the coroutine starts, so a later HitFirstPin or HitEnd
            // finds CalcScore and does nothing.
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
            // A lane end with no pin hit is scored at once, without the 2 s wait.
            StartCoroutine(CoCalcScore(false));
        }
    }

    /// <summary>
    /// Fallen pins are counted and removed, standing ones stand back up on their spots.
    /// </summary>
    private IEnumerator CoCalcScore(bool isDelay)
    {
        m_UIPlay.ActiveScore(true);
        if (isDelay)
        {
            yield return new WaitForSeconds(2f);
        }

        // The ball is reset and hidden until UserInput_Enter shows it for the next roll.
        m_BallController.Despawn();
        m_BallController.Init();
        m_BallController.gameObject.SetActive(false);

        List<PinController> downPins = new List<PinController>();
        for (int i = 0; i < m_Pins.Count; i++)
        {
            // A pin counts as down when it is tilted past 30 degrees or has moved off its spot;
            // PinController.Init stands a standing pin back up.
            if (m_Pins[i].IsKnockDown())
            {
                downPins.Add(m_Pins[i]);
                Destroy(m_Pins[i].gameObject);
            }
            else
            {
                m_Pins[i].Init();
            }
        }
        // Destroyed pins leave the list here, after the loop, so the loop's indices stay valid.
        // For example, 37 down of 100 leaves 63 pins, and AddScore gets 37.
        m_Pins.RemoveAll(downPins.Contains);

        m_MeScore.AddScore(m_CurFrame, downPins.Count);
        // The plain pin-count notice shows only for a Normal result.
        if (m_MeScore.GetKnockDown(m_CurFrame) == BowlingScore.KnockDown.Normal)
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDownPIns(downPins.Count);
        }
        m_Fsm.ChangeState(State.RollFinish);
    }

    //-----------------------------------------------------------------------
    private IEnumerator RollFinish_Enter()
    {
        m_UIPlay.SetScore(m_MeScore, m_Table);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDown(m_MeScore.GetKnockDown(m_CurFrame),
                                                                             m_MeScore.GetFrameLastScore(m_CurFrame),
                                                                             m_MeScore.TotalScore);
        yield return new WaitForSeconds(1.5f);

        // IsTurnEnd decides whether the frame has another roll; if it does, the remaining pins
        // stay where they are.
        if (m_MeScore.IsTurnEnd(m_CurFrame))
        {
            m_Fsm.ChangeState(State.TurnFinish);
        }
        else
        {
            // A cleared rack in the last frame is set up again.
            if (m_Pins.Count == 0)
            {
                // CreatePins renumbers the new rack from 1.
                CreatePins();
            }
            m_Fsm.ChangeState(State.UserInput);
        }
    }

    //-----------------------------------------------------------------------
    private void TurnFinish_Enter()
    {
        // Each new frame gets a fresh full rack.
        if (!m_MeScore.IsGameEnd(m_CurFrame))
        {
            m_CurFrame++;
            CreatePins();
            m_Fsm.ChangeState(State.FrameStart);
        }
        else
        {
            m_Fsm.ChangeState(State.GameFinish);
        }
    }

    /// <summary>
    /// Pays the gold of the highest goal reached, restarts the event's timer, saves, and tells the
    /// result before returning to the lobby.
    /// </summary>
    private IEnumerator GameFinish_Enter()
    {
        // Passing null stops the camera following the ball.
        m_CameraController.Init(null);
        yield return new WaitForSeconds(1f);

        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        int gold = 0;
        // Goals are ascending, so the last one reached wins and the gold is not summed. With
        // goalScore [100, 200, 300], goalGold [10, 20, 30] and a total of 250, the player gets 20;
        // a total below 100 gets 0.
        for (int i = 0; i < m_Table.goalScore.Count; i++)
        {
            if (m_MeScore.TotalScore >= m_Table.goalScore[i])
            {
                gold = m_Table.goalGold[i];
            }
        }
        user.info.Gold += gold;
        // Restarts the wait before the event can be played again.
        user.eventPin100.ResetLockTime();
        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();

        // Runs when the result box is closed: it clears all views, then opens the lobby.
        System.Action ok = () =>
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
            SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
        };
        // The message shows the total score, then the gold with thousands separators.
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199),
            m_MeScore.TotalScore + "\n+" + ((long)gold).GetComma(), ok);
    }

    //-----------------------------------------------------------------------
    private void CreatePins()
    {
        // The old rack is cleared first, so this call also replaces a partly knocked rack.
        DestroyPins();
        List<Vector3> pos = GetPin100Positions();
        GameObject prefab = SingletonMonoBehaviour<ResourceManager>.Instance.LoadPrefab("Pin/Item_Pin_01");
        for (int i = 0; i < pos.Count; i++)
        {
            // Pins are placed upright. Because each one is new, its first Init takes this place as
            // its spot.
            PinController pin = Instantiate(prefab, pos[i], Quaternion.identity).GetComponent<PinController>();
            pin.PinNumber = i + 1;
            pin.Init();
            m_Pins.Add(pin);
        }
    }

    //-----------------------------------------------------------------------
    private void DestroyPins()
    {
        for (int i = 0; i < m_Pins.Count; i++)
        {
            if (m_Pins[i] != null)
            {
                Destroy(m_Pins[i].gameObject);
            }
        }
        m_Pins.Clear();
    }

    /// <summary>
    /// Back asks before leaving while the play view is in front, otherwise closes the front view.
    /// </summary>
    private void Update()
    {
        // Escape is the device back button on Android.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // While the play view is in front, back goes through its cancel handler instead of
            // closing a view.
            if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView() == m_UIPlay)
            {
                m_UIPlay.OnCancelClick();
            }
            else
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
            }
        }
    }
}
