/*
 * Shows a top-ten ranking board for one of three game types chosen by toggles, plus a separate
 * fixed row for the local player and a reward button. InitView must run first: it creates the row
 * pool and hooks each toggle to OnGameTypeChanged with its own GameType. Selecting a type fetches
 * that board from RankingDataManager. SetRankingBoard then rebuilds the pooled rows, fills the
 * player row and sets the reward button from the board's rewardRanking. OnRewardClick zeroes that
 * value on the stored board and saves local data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRanking : UIView
{
    [System.Serializable]
    public class Reward
    {
        public Text Ranking;
        public Text Count;
    }

    [SerializeField] private List<Toggle> m_GameTypes;
    [SerializeField] private ToggleGroup m_ToggleGroup;
    
    /// <summary>
    /// Set by OnGameTypeChanged and read by OnRewardClick to find which board's reward value to
    /// clear.
    /// </summary>
    private GameType m_GameType;

    [SerializeField] private GameObject m_AllItemPrefab;
    /// <summary>
    /// A row laid out like the pooled ones but not pooled; SetMe fills it in place.
    /// </summary>
    [SerializeField] private GameObject m_Me;

    [SerializeField] List<Reward> m_Rewards = new List<Reward>();

    [SerializeField] private Button m_Reward;
    [SerializeField] private Text m_RewardDesc;

    [SerializeField] private Text m_RankingResetTime;

    [SerializeField] private Transform m_ScrollRoot;

    private PoolContainer m_ItemPool;
    /// <summary>
    /// Rows spawned by the last SetRankingBoard call, kept so the next call can despawn exactly
    /// those.
    /// </summary>
    private List<GameObject> m_ScrollItems = new List<GameObject>();

    /// <summary>
    /// RGB channels are given on a 0–255 scale and divided by 255 for Unity's 0–1 Color.
    /// </summary>
    static Color ColorTopRanker = new Color(246/255f, 206/255f, 82/255f, 255f);
    static Color ColorSubRanker = new Color(170/255f, 169/255f, 169/255f, 255f);

    public override void InitView()
    {
        m_ItemPool = PoolContainer.CreatePool("Ranking", gameObject, m_AllItemPrefab, transform, 30);
        
        m_GameTypes[0].onValueChanged.AddListener((changed) =>
        {
            OnGameTypeChanged(changed, GameType.TwoPlayer, 0);
        });

        m_GameTypes[1].onValueChanged.AddListener((changed) =>
        {
            OnGameTypeChanged(changed, GameType.Pin100, 1);
        });

        m_GameTypes[2].onValueChanged.AddListener((changed) =>
        {
            OnGameTypeChanged(changed, GameType.Stage, 2);
        });

        // Starts the player row in its placeholder state, with dashes and hidden flag, level and
        // image, until a board supplies data.
        SetMe(m_Me, null);
    }

    public override void ShowView()
    {
        // Stays disabled until SetRankingBoard finds a nonzero rewardRanking.
        m_Reward.interactable = false;
        gameObject.SetActive(true);
        
        m_GameType = GameType.TwoPlayer;
        m_ToggleGroup.SetAllTogglesOff();
        m_GameTypes[0].isOn = true;
        // The explicit Invoke(true) loads the TwoPlayer board whether or not setting isOn raised
        // onValueChanged. The two false invocations reach OnGameTypeChanged, which ignores them.
        m_GameTypes[0].onValueChanged.Invoke(true);
        m_GameTypes[1].onValueChanged.Invoke(false);
        m_GameTypes[2].onValueChanged.Invoke(false);
    }

    private void SetRankingBoard(RankingDataManager.RankingBoard rankingBoard)
    {
        for (int i = 0; i < m_ScrollItems.Count; i++)
            m_ItemPool.Despawn(m_ScrollItems[i].GetComponent<IPoolObject>());

        m_ScrollItems.Clear();
        for(int i = 0; i < rankingBoard.rankings.Count; i++)
        {
            // At most ten rows are shown, however long the board's list is.
            if (i >= 10)
                break;

            GameObject go = m_ItemPool.Spawn();
            go.transform.SetParent(m_ScrollRoot);
            m_ScrollItems.Add(go);

            Text ranking = UtilFind.GetComponentInChildren<Text>(go, "Ranking");

            Image userImage = UtilFind.GetComponentInChildren<Image>(go, "UserImage");
            Image flag = UtilFind.GetComponentInChildren<Image>(go, "Flag");

            Text level = UtilFind.GetComponentInChildren<Text>(go, "Level");
            Text userName = UtilFind.GetComponentInChildren<Text>(go, "Name");
            Text score = UtilFind.GetComponentInChildren<Text>(go, "Score");
            Text date= UtilFind.GetComponentInChildren<Text>(go, "Date");

            ranking.text = rankingBoard.rankings[i].ranking.ToString();
            level.text = "Lv." + rankingBoard.rankings[i].level.ToString();
            userName.text = rankingBoard.rankings[i].userName;
            score.text = rankingBoard.rankings[i].score.ToString();

            // playTime is taken as seconds; e.g. 3725 becomes 1:02:05.
            System.TimeSpan _time = new System.TimeSpan(0, 0, rankingBoard.rankings[i].playTime);
            date.text = string.Format("{0:0}:{1:00}:{2:00}", _time.Hours, _time.Minutes, _time.Seconds);

            ResourceManager.Instance.RequestUserImage(userImage, rankingBoard.rankings[i].image);
            flag.sprite = ResourceManager.Instance.GetFlag(rankingBoard.rankings[i].countryCode);
            // Ranks 1 to 3 get the top colour and the rest the sub colour; both branches assign,
            // because a reused pooled row keeps its previous colour otherwise.
            if(rankingBoard.rankings[i].ranking <= 3)
            {
                ranking.color = ColorTopRanker;
            }
            else
            {
                ranking.color = ColorSubRanker;
            }
        }

        // A null result puts the player row back to its dash placeholder.
        SetMe(m_Me, rankingBoard.GetMe());

        // A nonzero rewardRanking enables the button and formats localized text 211 with it; zero
        // disables the button and shows text 210.
        if(rankingBoard.rewardRanking != 0)
        {
            m_Reward.interactable = true;
            m_RewardDesc.text = UtilLocal.Get(211, rankingBoard.rewardRanking);
        }
        else
        {
            m_Reward.interactable = false;
            m_RewardDesc.text = UtilLocal.Get(210);
        }
    }

    private void SetMe(GameObject go, RankingDataManager.RankingData rankingData)
    {
        // Children are found by name, so the row needs children named Ranking, UserImage, Flag,
        // Level, Name, Score and Date.
        Text ranking = UtilFind.GetComponentInChildren<Text>(go, "Ranking");

        Image userImage = UtilFind.GetComponentInChildren<Image>(go, "UserImage");
        Image flag = UtilFind.GetComponentInChildren<Image>(go, "Flag");

        Text level = UtilFind.GetComponentInChildren<Text>(go, "Level");
        Text userName = UtilFind.GetComponentInChildren<Text>(go, "Name");
        Text score = UtilFind.GetComponentInChildren<Text>(go, "Score");
        Text date = UtilFind.GetComponentInChildren<Text>(go, "Date");

        if(rankingData != null)
        {
            ranking.text = rankingData.ranking.ToString();
            level.text = "Lv." + rankingData.level.ToString();
            userName.text = rankingData.userName;
            score.text = rankingData.score.ToString();

            System.TimeSpan _time = new System.TimeSpan(0, 0, rankingData.playTime);
            date.text = string.Format("{0:0}:{1:00}:{2:00}", _time.Hours, _time.Minutes, _time.Seconds);

            ResourceManager.Instance.RequestUserImage(userImage, rankingData.image);
            flag.sprite = ResourceManager.Instance.GetFlag(rankingData.countryCode);

            flag.gameObject.SetActive(true);
            level.gameObject.SetActive(true);
            userImage.gameObject.SetActive(true);
        }
        else
        {
            // Without data every text becomes a dash and the flag, level and image objects are
            // hidden; the data branch turns them back on.
            ranking.text = "-";
            level.text = "-";
            userName.text = "-";
            score.text = "-";
            date.text = "-";

            flag.gameObject.SetActive(false);
            level.gameObject.SetActive(false);
            userImage.gameObject.SetActive(false);
        }
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnCancelClick()
    {
        UIViewManager.Instance.RemoveView(this);
    }

    public void OnGameTypeChanged(bool changed, GameType gameType, int index)
    {
        // Toggles also fire with false when switched off; only the one turning on reloads the
        // board.
        if(changed)
        {
            m_GameType = gameType;
            
            RankingDataManager.RankingBoard rankingBoard = RankingDataManager.Instance.GetRankingBoard(m_GameType);
            SetRankingBoard(rankingBoard);
        }
    }

    public void OnRewardClick()
    {
        RankingDataManager.RankingBoard rankingBoard = RankingDataManager.Instance.GetRankingBoard(m_GameType);
        // With the stored value zeroed and saved, the next SetRankingBoard for this game type
        // disables the button.
        rankingBoard.rewardRanking = 0;

        RankingDataManager.Instance.SaveLocalData();
    }
}
