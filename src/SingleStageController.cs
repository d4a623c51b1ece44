/*
 * Runs one single-player bowling stage as a chain of MonsterLove states. The flow is Loading, then
 * GameStart, then FrameStart, then UserInput, then Rolling, then CalcScore, then RollFinish, and
 * then either back to UserInput or on to TurnFinish. TurnFinish leads to the next FrameStart or to
 * GameFinish. The state machine calls the Enter and Update methods by name, and runs the
 * IEnumerator versions as coroutines. All of them share the current frame number, the pin list,
 * the ball and the score object. Ball physics reports back through HitFirstPin and HitEnd, which
 * only count while the state is Rolling.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Stage;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SingleStageController : BaseGameController
{
    private StageTable m_StageTable;
    private UISingleStagePlay m_UIPlay;

    /// <summary>
    /// One-based frame number. It indexes both the score object and the stage's FrameDatas, where
    /// frame 3 reads FrameDatas[2].
    /// </summary>
    private int m_CurFrame = 1;
    /// <summary>
    /// Seconds spent in the current UserInput state; it is reset on each entry.
    /// </summary>
    private float m_UserInputElapsed;

    /// <summary>
    /// Ball x from the previous UserInputMoveX update. The change from it is added to m_MoveTotal.
    /// </summary>
    private float m_OldX;
    private float m_MoveTotal;
    
    /// <summary>
    /// Set when the application is paused, so that resuming can show the resume dialog.
    /// </summary>
    private bool m_Pause;

    public override void InitGame()
    {
       
    }

    /// <summary>
    /// Tears down everything that StartGame and GameStart created. The state machine runner is
    /// removed as well, so that no further Enter or Update callbacks reach this controller. The
    /// stage itself is kept when StageManager is in edit mode.
    /// </summary>
    public override void DestroyGame()
    {
        for (int i = 0; i < m_Pins.Count; i++)
        {
            if (m_Pins[i] != null)
            {
                Destroy(m_Pins[i].gameObject);
                m_Pins[i] = null;
            }
        }
        
        // Clear runs after the loop because the loop only nulls the entries and does not remove
        // them.
        m_Pins.Clear();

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

        if (!SingletonMonoBehaviour<StageManager>.Instance.isEdit)
        {
            SingletonMonoBehaviour<StageManager>.Instance.DestroyStage();
        }
        
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay())
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayEnd);   
        }
    }

    /// <summary>
    /// Adds a fresh state machine runner for each game, which DestroyGame removes again. It binds
    /// the state methods of this class and starts loading the stage's map scene. The stage table
    /// must be set before the Loading state reads mapResource.
    /// </summary>
    public override void StartGame(int id)
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowLoading();
        MonsterLove.StateMachine.StateMachineRunner runner =
            gameObject.AddComponent<MonsterLove.StateMachine.StateMachineRunner>();

        m_Fsm = runner.Initialize<State>(this);

        m_StageTable = SingletonMonoBehaviour<TableManager>.Instance.GetStage(id);
        m_Fsm.ChangeState(State.Loading);
        
        UtilAnalytics.StageStart(id);
    }
    
    private void Loading_Enter()
    {   
        // The handler is subscribed before LoadScene, so that the load of this scene is not
        // missed.
        SceneManager.sceneLoaded += OnSceneLoaded;   
        SceneManager.LoadScene(m_StageTable.mapResource);
    }
    
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // The handler unsubscribes itself, so that later scene loads do not restart the game.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        m_Fsm.ChangeState(State.GameStart);   
        
        
    }
    
    /// <summary>
    /// Builds the play UI, the stage data, the ball, the lane and the starting pins, and then hands
    /// over to FrameStart. The UI is created but kept hidden; FrameStart shows it before the first
    /// frame.
    /// </summary>
    private IEnumerator GameStart_Enter()
    {
        m_CurFrame = 1;

        User user = SingletonMonoBehaviour<AppManager>.Instance.User;

        m_UIPlay = SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UISingleStagePlay)) as UISingleStagePlay;
        m_UIPlay.gameObject.SetActive(false);
        m_UIPlay.ActiveScore(false);

        if (!SingletonMonoBehaviour<StageManager>.Instance.isEdit)
        {
            SingletonMonoBehaviour<StageManager>.Instance.LoadStage(m_StageTable);
        }
        
        m_UIPlay.goal.SetStageNum(m_StageTable.id);
        m_UIPlay.goal.SetGoal(SingletonMonoBehaviour<StageManager>.Instance.curStageData.goalTotalScore, 0);


        // Any ball left from an earlier game is destroyed first, so that only one BallController
        // exists.
        if (m_BallController != null)
        {
            Destroy(m_BallController.gameObject);
            m_BallController = null;
        }

        var ballSlot = user.inventory.GetSlot(ItemType.Ball);
        var laneSlot = user.inventory.GetSlot(ItemType.Lane);
        // The ball prefab path comes from the equipped ball item, for example "Ball/" followed by
        // its ResourceName.
        GameObject go = SingletonMonoBehaviour<ResourceManager>.Instance.LoadAndInstantiate(
                                        $"Ball/{ballSlot.ItemTable.ResourceName}", null, false);

        
        m_BallController = go.GetComponent<BallController>();
        // A lane is only applied when a lane item is equipped.
        if (laneSlot.ItemTable != null)
        {
            ChangeLane(laneSlot.ItemTable.ResourceName);
        }
        
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMRandom(new List<string>()
        {
            "bgm_ingame1", "bgm_ingame2", "bgm_ingame3", "bgm_ingame4"   
        }, true);

        var stage = SingletonMonoBehaviour<StageManager>.Instance.curStageData;

        
        int roll;
        int frame;
        // The stage may begin partway through a game. The frame value becomes the current frame,
        // and roll tells whether that frame is already in progress.
        stage.GetStartInfo(out frame, out roll);
        m_CurFrame = frame;
        stage.ShowObstacle(m_CurFrame);

       
        // Scores are sized to the stage's frame count, with 10 passed as the second argument.
        m_MeScore.Init(stage.FrameDatas.Count, 10);
        m_UIPlay.Init(stage.FrameDatas.Count);
        
        
        // When the stage starts on a later roll, every preset score from FrameDatas is replayed
        // into the score object. Only the pins listed for the current frame are then placed. For
        // example, with RemainPinNums {7, 10}, just pins 7 and 10 are created.
        if (roll != 1)
        {
            for (int i = 0; i < stage.FrameDatas.Count; i++)
            {
                for (int j = 0; j < stage.FrameDatas[i].Scores.Count; j++)
                {
                    m_MeScore.AddScore(i + 1, stage.FrameDatas[i].Scores[j]);
                }
            }

            m_UIPlay.SetScore(m_MeScore);
            var frameData = stage.FrameDatas[m_CurFrame - 1];
            CreateRemainPins(frameData.RemainPinNums);
            m_UIPlay.SetRemainPins(frameData.RemainPinNums);
        }
        else // 핀이 10개 모두 남은 상태로 시작하는 프레임..
        {
            CreatePins();
        }
       
        m_UIPlay.goal.SetGoal(SingletonMonoBehaviour<StageManager>.Instance.curStageData.goalTotalScore, m_MeScore.TotalScore);
        SingletonMonoBehaviour<UIViewManager>.Instance.StopLoading();
        m_Fsm.ChangeState(State.FrameStart);
        yield return null;
    }
    
    /// <summary>
    /// Shows this frame's obstacles and a three-second camera preview. Frame 1 also reveals the
    /// play UI and the goal notice. Afterwards it chooses the input state. When the tutorial state
    /// is None and frame 1 has no rolls yet, the horizontal-move tutorial step starts. Any other
    /// tutorial state goes straight to normal input.
    /// </summary>
    private IEnumerator FrameStart_Enter()
    {
        var curStageData = SingletonMonoBehaviour<StageManager>.Instance.curStageData;
        curStageData.gameObject.SetActive(true);
        curStageData.ShowObstacle(m_CurFrame);
        
        m_CameraController.Preview();
        
        yield return new WaitForSeconds(3f);

        if (m_CurFrame == 1)
        {
            m_UIPlay.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            m_UIPlay.goalNotice.Show(m_StageTable.id, SingletonMonoBehaviour<StageManager>.Instance.curStageData.goalTotalScore);
            yield return new WaitForSeconds(2f);
        }
        
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowFrameNotice(m_CurFrame.ToString());
        m_UIPlay.SetFrame(m_CurFrame);

        if (SingletonMonoBehaviour<TutorialManager>.Instance.GetState() == TutorialManager.State.None)
        {
            var score = m_MeScore.GetFrameScore(1);
            if (score != null && score.Count == 0)
            {
                m_Fsm.ChangeState(State.UserInputMoveX);
                SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayWelcome);
            }
        }
        else
        {
            m_Fsm.ChangeState(State.UserInput);
        }

        yield return null;
    }

    /// <summary>
    /// Destroys the existing pins, places a full rack of ten, and sends their numbers to the UI.
    /// </summary>
    void CreatePins()
    {
        for (int i = 0; i < m_Pins.Count; i++)
        {
            if (m_Pins[i] != null)
            {
                Destroy(m_Pins[i].gameObject);
            }
        }
        m_Pins.Clear();

        CreateSinglePins();
        
        List<int> list = new List<int>();
        for (int i = 0; i < m_Pins.Count; i++)
        {
            list.Add(m_Pins[i].PinNumber);
        }
        m_UIPlay.SetRemainPins(list);
    }

    /// <summary>
    /// The camera target is cleared before the ball is reset and then set to the ball again. Input
    /// is anchored at the ball's y position.
    /// </summary>
    private void UserInput_Enter()
    {
        m_UserInputElapsed = 0;
        m_CameraController.Init(null);
        m_BallController.Init();
        m_BallController.gameObject.SetActive(true);
        m_CameraController.Init(m_BallController.transform);
        InitInput(m_BallController.transform.position.y);
    }

    private void UserInput_Update()
    {
        // UpdateInput returns true once a throw has been made, and that switches the state to
        // Rolling.
        var rt = UpdateInput();
        if (rt)
        {
            m_Fsm.ChangeState(State.Rolling);
        }

        m_UserInputElapsed += Time.deltaTime;
        // The score panel is hidden once input has lasted two seconds.
        if (m_UserInputElapsed >= 2.0f)
        {
            m_UIPlay.score.SetActive(false);
        }
    }
    
    private void UserInputMoveX_Enter()
    {
        m_CameraController.Init(null);
        m_BallController.Init();
        m_BallController.gameObject.SetActive(true);
        m_CameraController.Init(m_BallController.transform);
        InitInput(m_BallController.transform.position.y);
    }

    /// <summary>
    /// Only lets the ball move sideways. During the PlayMoveXBall tutorial step it adds up the
    /// absolute x movement. Once the total passes 0.3, normal input and the roll notice follow. For
    /// example, two updates of 0.2 each give a total of 0.4.
    /// </summary>
    private void UserInputMoveX_Update()
    {
        UpdateInputX();
    
        if (SingletonMonoBehaviour<TutorialManager>.Instance.GetState() == TutorialManager.State.PlayMoveXBall)
        {
            m_MoveTotal += Mathf.Abs(m_OldX - m_BallController.transform.position.x);
            if (m_MoveTotal > 0.3f)
            {
                m_Fsm.ChangeState(State.UserInput);
                SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayRollBallNotice);
            }

            m_OldX = m_BallController.transform.position.x;
        }
    }

    private void Rolling_Enter()
    {
        m_CameraController.Shot(m_BallController.transform);
        InitSpin();
        
        // Entering Rolling always moves the tutorial to the spin-selection step.
        SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlaySelectSpin);
        
        m_UIPlay.score.SetActive(false);
    }

    /// <summary>
    /// When frame 1 already has a roll and spin is enabled in the options, the spin notice step
    /// follows. This happens only while the tutorial is at PlaySpinNoticeCheck and the value from
    /// UpdateSpin lies between 0 and 0.0025, inclusive. With spin disabled, the tutorial jumps
    /// straight to the completion notice.
    /// </summary>
    private void Rolling_Update()
    {
        float x = UpdateSpin();
        var score = m_MeScore.GetFrameScore(1);
        if (score != null && score.Count >= 1)
        {
            var spin = SingletonMonoBehaviour<AppManager>.Instance.User.option.spinType;
            if (spin == Option.SpinType.Ok)
            {
                if (SingletonMonoBehaviour<TutorialManager>.Instance.GetState() == TutorialManager.State.PlaySpinNoticeCheck && x >= 0.0f && x <= 0.0025f)
                {
                    SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlaySpinNotice);
                }
            }
            else
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayCompleteNotice);
            }
        }
    }
    
    public override void HitGutter()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(105));
        m_CameraController.HitGutter02();
    }
    public override void StopCamera()
    {
        m_CameraController.Stop();
    }
    /// <summary>
    /// Only the first hit while Rolling starts scoring. The state then becomes CalcScore, so later
    /// pin hits do not start a second CoCalcScore.
    /// </summary>
    public override void HitFirstPin()
    {
        m_CameraController.HitPin();
        if (m_Fsm.State == State.Rolling)
        {
            m_Fsm.ChangeState(State.CalcScore);
            StartCoroutine(CoCalcScore());

          
        }
    }
    /// <summary>
    /// Reaching the end of the lane scores at once, without the two-second wait.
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
        m_BallController.gameObject.SetActive(false);
    }

    /// <summary>
    /// The default two-second delay gives the pins time to fall before they are checked.
    /// Knocked-down pins are destroyed and removed from m_Pins. Standing pins are reset with Init.
    /// For example, if 7 of 10 pins fell, 7 is added to the current frame and the 3 remaining pin
    /// numbers go to the UI.
    /// </summary>
    IEnumerator CoCalcScore(bool isDelay = true)
    {
        m_UIPlay.score.SetActive(true);
        if (isDelay)
            yield return new WaitForSeconds(2.0f);

        DespawnBall();

        int knockDownCount = 0;
        List<PinController> freeList = new List<PinController>();
        
        for (int i = 0; i < m_Pins.Count; i++)
        {
            if (m_Pins[i].IsKnockDown())
            {
                freeList.Add(m_Pins[i]);
                knockDownCount++;
            }
            else
            {
                m_Pins[i].Init();
            }
        }
        
        for (int i = 0; i < freeList.Count; i++)
        {
            Destroy(freeList[i].gameObject);
        }

        // Removal is done after the destroy loop, by reference, so that m_Pins holds only the
        // standing pins when the remaining pin numbers are listed.
        m_Pins.RemoveAll(freeList.Contains);
        

        // 남아있는 핀의 번호 리스트 만들기.
        var remain = new List<int>();
        for (int i = 0; i < m_Pins.Count; i++)
        {
            remain.Add(m_Pins[i].PinNumber);
        }
        
        m_MeScore.AddScore(m_CurFrame, freeList.Count);
        m_UIPlay.SetRemainPins(remain);
        
        var knockDown = m_MeScore.GetKnockDown(m_CurFrame);
        // The pin-count notice is only shown for a Normal result; RollFinish shows the knock-down
        // result.
        if (knockDown == BowlingScore.KnockDown.Normal)
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDownPIns(freeList.Count);
        }

        m_Fsm.ChangeState(State.RollFinish);
        yield return null;
    }

    /// <summary>
    /// Updates the score and goal UI and counts spares and strikes in the user's history. After 1.5
    /// seconds it either ends the turn or returns to input. If the frame continues with no pins
    /// standing, a full rack is set up first.
    /// </summary>
    IEnumerator RollFinish_Enter()
    {
        m_UIPlay.SetScore(m_MeScore);
        m_UIPlay.goal.SetGoal(SingletonMonoBehaviour<StageManager>.Instance.curStageData.goalTotalScore, m_MeScore.TotalScore);

        var knockDown = m_MeScore.GetKnockDown(m_CurFrame);
        SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowKnockDown(knockDown, m_MeScore.GetFrameLastScore(m_CurFrame), m_MeScore.TotalScore);

        History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
        if (knockDown == BowlingScore.KnockDown.Spare)
        {
            history.stage.spareCount++;
        }
        else if (knockDown >= BowlingScore.KnockDown.Strike1 && knockDown <= BowlingScore.KnockDown.Strike6)
        {
            history.stage.strikeCount++;   
        }
        
        yield return new WaitForSeconds(1.5f);
        
        if (m_MeScore.IsTurnEnd(m_CurFrame))
        {
            m_Fsm.ChangeState(State.TurnFinish);
        }
        else
        {
            if (m_Pins.Count > 0)
            {
                m_Fsm.ChangeState(State.UserInput);
                var curStageData = SingletonMonoBehaviour<StageManager>.Instance.curStageData;
                curStageData.RestartPlayerMaker(m_CurFrame);
            }
            else
            {
                CreatePins();
                m_Fsm.ChangeState(State.UserInput);
            }
        }

      
        if (SingletonMonoBehaviour<TutorialManager>.Instance.GetState() == TutorialManager.State.PlaySpinNoticeCheck ||
            SingletonMonoBehaviour<TutorialManager>.Instance.GetState() == TutorialManager.State.PlaySpinNotice)
        {
            // The tutorial completes once at least two rolls have been recorded while in either
            // spin-notice step.
            if (m_MeScore.GetRollCount() >= 2)
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayCompleteNotice);
            }
        }
        
        yield return null;
    }

    /// <summary>
    /// Pins are re-racked before the frame number moves on and FrameStart runs again.
    /// </summary>
    IEnumerator TurnFinish_Enter()
    {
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

        yield return null;
    }

    IEnumerator GameFinish_Enter()
    {
        m_CameraController.Init(null);
        yield return new WaitForSeconds(1.0f);
        
        SingletonMonoBehaviour<GameManager>.Instance.GameEnd();
  
        UISingleStageResult result =
            (UISingleStageResult)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UISingleStageResult));
        result.SetResult(m_MeScore, m_StageTable);
        yield return null;
    }
    
    /// <summary>
    /// Pin numbers are one-based positions into Get10PinPositions, so pin 7 is placed at pos[6]. A
    /// number outside the range of that list throws.
    /// </summary>
    void CreateRemainPins(List<int> remainPins)
    {
        List<Vector3> pos = Get10PinPositions();
        for (int i = 0; i < remainPins.Count; i++)
        {
            GameObject prefab = SingletonMonoBehaviour<ResourceManager>.Instance.LoadPrefab("Pin/Item_Pin_01");
            GameObject go = Instantiate(prefab, pos[remainPins[i] - 1], Quaternion.identity);
            PinController pin = go.GetComponent<PinController>();
            pin.PinNumber = remainPins[i];
            pin.Init();
            
            m_Pins.Add(pin);
        }
    }

    void CreateSinglePins()
    {
        List<Vector3> pos = Get10PinPositions();
        for (int i = 0; i < pos.Count; i++)
        {
            GameObject prefab = SingletonMonoBehaviour<ResourceManager>.Instance.LoadPrefab("Pin/Item_Pin_01");
            GameObject go = Instantiate(prefab, pos[i], Quaternion.identity);
            PinController pin = go.GetComponent<PinController>();
            pin.PinNumber = i + 1;
            pin.Init();
            
            m_Pins.Add(pin);
        }   
    }

    /// <summary>
    /// Pressing Escape during play asks the player to confirm before leaving for the lobby. Inside
    /// the tutorial, the confirm action also ends the tutorial and opens only the lobby view. On
    /// any other front view, Escape just goes back one view.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UISingleStagePlay))
            {
                System.Action confirm = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();

                    if (!SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay())
                    {
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIStageList));
                    }
                    else
                    {
                        SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.PlayEnd);      
                        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
                    }
                    
                    SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
                };

                System.Action cancel = () =>
                {

                };
                
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(53), confirm, cancel);   
            }
            else
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.BackView();   
            }
        }
    }

    /// <summary>
    /// Resuming after a pause replaces any open message box with a resume dialog and stops time
    /// until the dialog's action sets timeScale back to 1. No dialog is shown once the game has
    /// reached GameFinish.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            m_Pause = true;
        }
        
        if (pause == false && m_Pause && m_Fsm.State != State.GameFinish)
        {
            UIMessageBox msgBox = (UIMessageBox)SingletonMonoBehaviour<UIViewManager>.Instance.Find(typeof(UIMessageBox));
            if (msgBox != null)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(msgBox);
            }
            
            Time.timeScale = 0f;   
            System.Action func = () =>
            {
                Time.timeScale = 1f;
            };

            SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(99), func);
        }
    }
}
