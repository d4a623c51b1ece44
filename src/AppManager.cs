/*
 * Owns the player's User profile, runs a three-state app machine (Intro, Lobby, Game), and keeps
 * the profile stored in a local file as encrypted JSON. Awake sets up the other singleton managers
 * in a fixed order and calls Init, which creates or loads the profile before the later managers
 * run. Start then enters Intro. The state machine calls the Enter and Exit methods here by name,
 * so the lobby scene and UI are built in Lobby_Enter and torn down in Lobby_Exit. Saves happen on
 * pause, on quit, after social logins and whenever play points regenerate in Update. All three
 * notice methods share one cancel flag.
 */
using System;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using Photon.Pun;
using Newtonsoft;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using GoogleMobileAds.Api;
using Newtonsoft.Json;

public class AppManager : SingletonMonoBehaviour<AppManager>
{	
    /// <summary>
    /// States of the app machine. On each transition the runner calls the methods in this class
    /// named after a state with _Enter or _Exit, so renaming a value also means renaming those
    /// methods.
    /// </summary>
    public enum State
    {
        // 첫화면
        Intro,

        // 메인 화면
        Lobby,

        // 게임중
        Game
    }

    [SerializeField]
    private int m_Id = -1;   // 선택한 맵 ID

    [SerializeField]
    private User m_User = null;

    /// <summary>
    /// Created in Init. GetState, Update and the transition methods all read it, so none of them
    /// may run before Awake has called Init.
    /// </summary>
    private StateMachine<State> m_Fsm = null;

    [SerializeField]
    private CameraController m_CameraController = null;
    [SerializeField]
    private UICheat m_Cheat = null;

    private BallController m_BallController = null;

    /// <summary>
    /// The setter swaps the whole profile without saving it or refreshing the top bar. SetCurData
    /// shows the extra steps a replacement otherwise takes.
    /// </summary>
    public User User
    {
        get{
            return m_User;
        }

        set{
            m_User = value;
        }
    }
    
    /// <summary>
    /// Enabled in Lobby_Enter only when the lobby 3D scene is loaded. It is disabled when CheckPlay
    /// returns true and again in Lobby_Exit.
    /// </summary>
    public BoxBlur blur = null;

    //-----------------------------------------------------------------------
    public void EnableCheat(bool show)
    {
        if ( show == true )
        {
            m_Cheat.gameObject.SetActive(false);
        }
        else
        {
            m_Cheat.gameObject.SetActive(false);
        }
    }

    //-----------------------------------------------------------------------
    public override void Init()
    {
        // A fresh User exists before the save file check, so the profile is never null while the
        // save is read.
        m_User = new User();

        // Reuses a StateMachineRunner already on this object and adds one only if it is missing,
        // so calling Init again does not add a second runner.
        var runner = GetComponent<StateMachineRunner>();
        if( null == runner )
        {
            runner = gameObject.AddComponent<StateMachineRunner>();
        }

        // Binds the handler methods on this instance by their names.
        m_Fsm = runner.Initialize<State>(this);

        // Routes front-view changes to OnUIViewChanged, which reports each new screen to
        // analytics.
        SingletonMonoBehaviour<UIViewManager>.Instance.OnFrontViewChanged = OnUIViewChanged;


        // With no save file this is a first start. CreateFirstUser writes a file at once, and the
        // starting level is reported to analytics once.
        if(UtilFile.IsExist(GetLocalFileName()) == false)
        {
            CreateFirstUser();
            UtilAnalytics.LevelUp(this.m_User.info.Level);
        }
        else
        {
            LoadLocalData();
        }


    }

    //-----------------------------------------------------------------------
    private void Awake()
    {
        // With multi-touch off, the mouse-button reads used by the game input follow a single
        // finger.
        Input.multiTouchEnabled = false;

        // Tables and localisation are set up before Init. The UI, game and tutorial managers are
        // set up after it, once the profile exists.
        SingletonMonoBehaviour<TableManager>.Instance.Init();

        SingletonMonoBehaviour<LocalManager>.Instance.Init();

        Init();

        // UI 매니저 초기화
        SingletonMonoBehaviour<UIViewManager>.Instance.Init();
        
        SingletonMonoBehaviour<GameManager>.Instance.Init();

        SingletonMonoBehaviour<TutorialManager>.Instance.Init();

        // Facebook
        SingletonMonoBehaviour<FacebookManager>.Instance.OnUserInfo = OnFacebookUserInfo;

        // If the loaded profile records a Google Play login, sign in again now. Otherwise only
        // hook OnGooglePlayLogin so that a later login gets recorded.
        var pluginInfo = m_User.pluginInfo;
        if ( pluginInfo.isGooglePlayLogin == true )
        {
            SingletonMonoBehaviour<GooglePlayManager>.Instance.Login();
        }
        else
        {
            SingletonMonoBehaviour<GooglePlayManager>.Instance.OnLogin = OnGooglePlayLogin;
        }

        SingletonMonoBehaviour<AdMobManager>.Instance.Init();

        SingletonMonoBehaviour<InAppManager>.Instance.Init();

        // Country is the lower-cased second underscore-separated part of the locale code, e.g.
        // "en_US" gives "us". A code with no underscore leaves Country unchanged, and any
        // exception is ignored.
        try 
        {
            string lang = UtilLocale.GetLocaleCode();
            string[] vlist = lang.Split('_');
            if ( vlist.Length >= 2 )
            {
                this.m_User.info.Country = vlist[1].ToLower();
            }
        }
        catch( Exception )
        {
        }
    }

    //-----------------------------------------------------------------------
    void Start () 
    {
        // Pending local pushes are cleared at launch, as they are on resume in OnApplicationPause,
        // before entering Intro.
        UtilPush.CancelAllLocalPush();
        m_Fsm.ChangeState(State.Intro);
    }

    //-----------------------------------------------------------------------
    void OnFacebookUserInfo(bool success, FacebookManager.UserInfo userInfo)
    {
        // Unhooks itself first, so it handles one result only. On success the Facebook name and
        // image replace the profile's, are saved and are shown in the top bar.
        SingletonMonoBehaviour<FacebookManager>.Instance.OnUserInfo = null;
        if( success == true )
        {
            m_User.info.UserName = userInfo.name;
            m_User.info.Image = userInfo.image;
            SaveLocalData();
            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(m_User);
        }
    }

    //-----------------------------------------------------------------------
    void OnGooglePlayLogin(bool success)
    {
        
        // A Facebook identity takes precedence: name and image come from Google Play only when no
        // Facebook login is recorded. A save runs on every successful login.
        if ( success == true )
        {
            var pluginInfo = m_User.pluginInfo;
            pluginInfo.isGooglePlayLogin = true;
            if ( pluginInfo.isFacebookLogin == false )
            {
                m_User.info.UserName = SingletonMonoBehaviour<GooglePlayManager>.Instance.GetUserName();
                m_User.info.Image = SingletonMonoBehaviour<GooglePlayManager>.Instance.GetUserImageUrl();
                SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(m_User);
            }

            SaveLocalData();
        }
    }

    //-----------------------------------------------------------------------
    void Intro_Enter()
    {
        // The top and bottom bars are hidden during the intro, and Lobby_Enter shows them again.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.gameObject.SetActive(false);
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIIntro));
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_intro");
    }

    //-----------------------------------------------------------------------
    void Intro_Exit()
    {
        // Exit runs before the next state's Enter, so the view stack is cleared and the lobby view
        // is pushed before Lobby_Enter runs.
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
        SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby));
        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.Init();
    }

    //-----------------------------------------------------------------------
    void Lobby_Enter()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(true);
        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.gameObject.SetActive(true);
		SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(m_User);

        SingletonMonoBehaviour<SoundManager>.Instance.StopAllEffect();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm_lobby");
        EnableCheat(true);

        // The lobby 3D scene is loaded and blur turned on only when CheckPlay returns false.
        // Otherwise no scene is loaded here and blur stays off.
        if (SingletonMonoBehaviour<TutorialManager>.Instance.CheckPlay() == false)
        {
            Load3d();
            this.blur.enabled = true;
        }
        else
        {
            this.blur.enabled = false;
        }

        // The daily event view is pushed over the lobby when a reward can be received and IsPlay
        // is false.
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if ( user.eventDaily.IsAvailableReceive() == true && SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay() == false )
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIEventDaily));
        }
    }

    //-----------------------------------------------------------------------
    void StopLoading()
    {
        // Called by name through Invoke from On3dLoaded, so renaming it breaks that string call.
        SingletonMonoBehaviour<UIViewManager>.Instance.StopLoading();
    }

    //-----------------------------------------------------------------------
    void Lobby_Exit()
    {
        // The lobby ball is destroyed on the way out. The top bar stays visible while the bottom
        // bar and blur are turned off.
        if ( m_BallController != null )
        {
            SingletonMonoBehaviour<ResourceManager>.Instance.ForceDestroyImmediate(m_BallController.gameObject);
        }

        SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.gameObject.SetActive(false);
        this.blur.enabled = false;
        
        EnableCheat(false);
    }



    //-----------------------------------------------------------------------
    void Game_Exit()
    {
        // GameManager tears the match down here, mirroring GameStart, which set it up before
        // entering Game.
        SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
    }

    //-----------------------------------------------------------------------
    void Load3d()
    {
        // Loading is shown here and hidden by On3dLoaded after the scene event arrives.
        SingletonMonoBehaviour<UIViewManager>.Instance.ShowLoading();

        SceneManager.LoadScene("Clear");

        // Keeps the last table in list order whose fee the player's gold covers and whose level
        // limit is met. With A(fee 0, Lv 1) and B(fee 500, Lv 5), a level 6 player with 300 gold
        // gets A. With no match the scene falls back to Map01.
        MultiTable multiTable = null;
        List<MultiTable> multiTables = SingletonMonoBehaviour<TableManager>.Instance.GetMulties();
        for ( int i = 0; i < multiTables.Count; i++ )
        {
            if ( m_User.info.Gold >= multiTables[i].fee && m_User.info.Level >= multiTables[i].limitLv )
            {
                multiTable = multiTables[i];
            }
        }

        // Subscribed before the map scene load. The handler removes itself on the first
        // sceneLoaded event it receives.
        SceneManager.sceneLoaded += On3dLoaded;
        if ( multiTable != null )
        {
            SceneManager.LoadScene(multiTable.resourceName);
        }
        else
        {
            SceneManager.LoadScene("Map01");
        }
        m_CameraController.Lobby();
    }
    

    //-----------------------------------------------------------------------
    void On3dLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Runs once per subscription because it unhooks itself. Loading is hidden 0.3 s later
        // through the StopLoading method name.
        SceneManager.sceneLoaded -= On3dLoaded;
        Invoke("StopLoading", 0.3f);
    }

    //-----------------------------------------------------------------------
    void ChangeLane(string matName)
    {
        // A null material changes nothing, and a missing lane is only logged. The material is
        // reassigned only when the current material's name does not already contain matName, so
        // repeated calls do not reassign it.
        Material mat = SingletonMonoBehaviour<ResourceManager>.Instance.GetLaneMaterial(matName);
        if ( mat != null )
        {
            GameObject gameObject = GameObject.FindWithTag("Lane");
            if ( gameObject != null )
            {
                Renderer renderer = gameObject.GetComponent<Renderer>();
                if ( renderer != null && renderer.sharedMaterial.name.Contains(matName) == false )
                {
                    renderer.sharedMaterial = mat;
                }
            }
            else
            {
                Debug.LogError("not find lane");
            }
        }
    }

    //-----------------------------------------------------------------------
    public void OnUIViewChanged()
    {
        // Reports the front view's full type name as the analytics screen name, and reports
        // nothing when there is no front view.
        UIView view = SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView();
        if ( view != null )
        {
            UtilAnalytics.ScreenName(view.GetType().ToString());
        }
    }

    //-----------------------------------------------------------------------
    public void GameStart(GameType gameType, int id)
    {
        // GameManager is prepared before the transition, so it is ready when Lobby_Exit and the
        // Game state handlers run.
        SingletonMonoBehaviour<GameManager>.Instance.GameStart(gameType, id);
        m_Fsm.ChangeState(State.Game);
    }

    //-----------------------------------------------------------------------
    public void GotoLobby()
    {
        // Depending on the current state, Game_Exit or Intro_Exit runs before Lobby_Enter.
        m_Fsm.ChangeState(State.Lobby);
    }

    /// <summary>
    /// Replaces any current profile with a fresh first-time one and writes it to disk at once,
    /// overwriting any existing save. LoadLocalData uses this to recover from an unreadable file.
    /// </summary>
    public void CreateFirstUser()
    {
        m_User = new User();
        m_User.CreateFirst();

        SaveLocalData();        
    }

    /// <summary>
    /// The file name includes GameDefine.dev, so each value of it keeps a separate profile under
    /// persistentDataPath.
    /// </summary>
    public string GetLocalFileName()
    {
        return Application.persistentDataPath + "/zzzz_"+ GameDefine.dev.ToString() +".txt";
    }

        //-----------------------------------------------------------------------
	private void LoadLocalData()
	{
		// Any read, decrypt or parse failure is swallowed and a fresh user is made, as on a
		// first start.
		try {
		    string content = UtilFile.ReadDecrypt(GetLocalFileName());

            // Both load paths here, this one and SetCurData, call CreateBySaveData right after
            // deserialising.
            m_User = JsonConvert.DeserializeObject<User>(content);
            m_User.CreateBySaveData();
		} catch (System.Exception) {
            CreateFirstUser();
		}
	}

	/// <summary>
	/// Serialises the whole profile to JSON, encrypts it and overwrites the save file
	/// synchronously. The format must match what LoadLocalData reads back with ReadDecrypt.
	/// </summary>
	public void SaveLocalData(Action<bool> callback = null)
	{
		string textData = JsonConvert.SerializeObject(m_User);
		
		string encode = UtilCryption.Encrypt(textData);
		UtilFile.Write(GetLocalFileName(), encode);
    }


    /// <summary>
    /// Returns the same encrypted JSON that SaveLocalData writes, without touching the file.
    /// SetCurData accepts that string back.
    /// </summary>
    public string GetCurData()
    {
        string textData = JsonConvert.SerializeObject(m_User);
        return UtilCryption.Encrypt(textData);
    }

    public void SetCurData(string data)
    {
        // Exceptions from decryption or parsing reach the caller. The new profile is not written
        // here; the next SaveLocalData stores it.
        string textData = UtilCryption.Decrypt(data);
        m_User = JsonConvert.DeserializeObject<User>(textData);
        m_User.CreateBySaveData();

        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(m_User);        
    }


    //-------------------------------------------------------------------------
    void Update()
    {
        // Escape in the lobby asks to quit when only the base view is open, saving before
        // Application.Quit. With more views open it closes the top one.
        if ( Input.GetKeyDown(KeyCode.Escape) && m_Fsm.State == State.Lobby )
        {
            if ( SingletonMonoBehaviour<UIViewManager>.Instance.GetCount() == 1 )
            {
                // Local pushes are scheduled as soon as the box appears. Cancel clears them again,
                // while ok keeps them for after the app closes.
                System.Action ok = () => {
                    SaveLocalData();
                    Application.Quit();
                };

                System.Action cancel = () => {
                    UtilPush.CancelAllLocalPush();
                };

                SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(16), ok, cancel);
                SendLocalPush();
            }
            else
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
            }
        }

        // Checked every frame, but the profile is saved only on frames where RegenPlayPoint
        // returns true.
        if ( m_User.stagePlay.RegenPlayPoint() == true )
        {
            SaveLocalData();
        }
    }

    public State GetState()
    {
        return m_Fsm.State;
    }

    /// <summary>
    /// Shared by the three ShowNotice methods and set by any notice's cancel action. Nothing in
    /// this class clears it, so after one dismissal no notice shows again for this object's
    /// lifetime.
    /// </summary>
    bool m_IsNoticeCancel = false;
    public bool ShowNoticeBox(System.Action ok)
    {

        // Returns true only when a notice was pushed. On false, the caller's ok action is not
        // handed to any view.
        if ( m_IsNoticeCancel == true )
        {
            return false;
        }

        if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay() == true )
        {
            return false;
        }

        // Takes the first free-priced shop box whose IsOpen is true. Nothing is recorded, so the
        // same box can be offered again on a later call.
        ItemBox openBox = null;
        for ( int i = 0; i < this.User.shop.Boxes.Count; i++ )
        {
            ItemBox box = this.User.shop.Boxes[i];
            if ( box.BoxTable.priceType == PriceType.Free && box.IsOpen() == true )
            {
                openBox = box;
                break;
            }
        }

        Action cancel = () => {
            m_IsNoticeCancel = true;
        };

        if ( openBox != null )
        {
            UIMessageBoxNotice01 uiMessageBoxNotice01 = (UIMessageBoxNotice01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxNotice01));

            Sprite sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(openBox.BoxTable.iconName);
            uiMessageBoxNotice01.Create(UtilLocal.Get(openBox.BoxTable.boxName), UtilLocal.Get(284), UtilLocal.Get(124), sprite, ok, cancel);
            return true;
        }
        return false;
    }
    
    public bool ShowNoticeMulti(System.Action ok)
    {
        User user = AppManager.Instance.User;
        if ( m_IsNoticeCancel == true )
        {
            return false;
        }

        if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay() == true )
        {
            return false;
        }

        MultiTable table = null;
        List<MultiTable> multies = SingletonMonoBehaviour<TableManager>.Instance.GetMulties();
        for ( int i = 0; i < multies.Count; i++ )
        {
            // Takes the first table in list order whose level limit is met and that has not been
            // noticed yet, then records its id so each table is offered once. At level 7, with a
            // Lv 3 table already noticed and a Lv 5 table not, the Lv 5 table is shown.
            if ( user.info.Level >= multies[i].limitLv && user.history.IsNoticeMulti(multies[i].id) == false )
            {
                table = multies[i];
                break;
            }
        }

        if ( table != null )
        {
            Action cancel = () => {
                m_IsNoticeCancel = true;
            };

            UIMessageBoxNotice01 uiMessageBoxNotice01 = (UIMessageBoxNotice01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxNotice01));

            Sprite sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(table.iconName);
            uiMessageBoxNotice01.Create(UtilLocal.Get(table.groundName), UtilLocal.Get(308), UtilLocal.Get(124), sprite, ok, cancel);
            
            user.history.AddNoticeMulti(table.id);
            return true;
        }
        return false;
    }

    public bool ShowNoticePin100(System.Action ok)
    {
        User user = AppManager.Instance.User;
        if ( m_IsNoticeCancel == true )
        {
            return false;
        }

        if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsPlay() == true )
        {
            return false;
        }

        Action cancel = () => {
            m_IsNoticeCancel = true;
        };
        
        // Only the table with id 1 is checked. Setting noticePin100 after showing stops this
        // notice from appearing again.
        SinglePin100Table table = SingletonMonoBehaviour<TableManager>.Instance.GetPin100(1);
        if ( table != null && user.info.Level >= table.limitLv && user.history.noticePin100 == false ) 
        {
            UIMessageBoxNotice01 uiMessageBoxNotice01 = (UIMessageBoxNotice01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxNotice01));
            
            Sprite sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(table.iconName);
            uiMessageBoxNotice01.Create(UtilLocal.Get(table.mapName), UtilLocal.Get(308), UtilLocal.Get(124), sprite, ok, cancel);
            
            user.history.noticePin100 = true;
            return true;
        }

        return false;
    }

    void OnApplicationPause(bool pause) {
        // Going to the background saves the profile and schedules a reminder. Resuming cancels all
        // pending local pushes so none fire while the app is open.
        if ( pause )
        {
            SaveLocalData();
            SendLocalPush();
        }
        else
        {
            UtilPush.CancelAllLocalPush();
        }
    }

    private void SendLocalPush()
    {
        // Does nothing when pushes are disabled in options. The reminder fires 20 minutes after
        // the daily event's remaining time: 2 h 10 min left gives a push in 2 h 30 min.
        if ( m_User.option.pushEnable == false ) { return; }

        EventDaily eventDaily = m_User.eventDaily;
        TimeSpan timeLeft = eventDaily.GetLeftTime();
        TimeSpan gap = TimeSpan.FromMinutes(20);

        timeLeft += gap;        
        UtilPush.SendLocalPush(UtilLocal.Get(310), UtilLocal.Get(224), timeLeft);
    }


}
