using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The ranking boards per game type. There is no ranking server: the boards live in their own file
/// beside the save, first made from the shipped table "Table/Ranking" with the player's row added.
/// </summary>
public class RankingDataManager : SingletonMonoBehaviour<RankingDataManager>
{
    public class RankingData
    {
        public int ranking;
        public int level;
        public string userName;
        public int score;
        public int playTime;
        public string image;
        public string countryCode;
        public bool isMe;
    }

    public class RankingBoard
    {
        public GameType gameType;
        public List<RankingData> rankings = new List<RankingData>();
        /// <summary>
        /// The rank whose reward is waiting; 0 when none.
        /// </summary>
        public int rewardRanking;

        //-----------------------------------------------------------------------
        public RankingData GetMe()
        {
            return rankings.Find(x => x.isMe);
        }
    }

    private List<RankingBoard> m_Boards = null;

    //-----------------------------------------------------------------------
    private string GetLocalFileName()
    {
        return Application.persistentDataPath + "/ranking.txt";
    }

    /// <summary>
    /// The player's row shows the profile as it is now.
    /// </summary>
    public RankingBoard GetRankingBoard(GameType gameType)
    {
        if (m_Boards == null)
        {
            LoadLocalData();
        }

        RankingBoard board = m_Boards.Find(x => x.gameType == gameType);
        RankingData me = board != null ? board.GetMe() : null;
        if (me != null)
        {
            UserInfo info = SingletonMonoBehaviour<AppManager>.Instance.User.info;
            me.userName = info.UserName;
            me.level = info.Level;
            me.image = info.Image;
            me.countryCode = info.Country;
        }
        return board;
    }

    //-----------------------------------------------------------------------
    private void LoadLocalData()
    {
        if (UtilFile.IsExist(GetLocalFileName()))
        {
            m_Boards = JsonConvert.DeserializeObject<List<RankingBoard>>(File.ReadAllText(GetLocalFileName()));
            return;
        }

        // A new player enters each board below the shipped rows, with no score yet.
        m_Boards = JsonConvert.DeserializeObject<List<RankingBoard>>(Resources.Load<TextAsset>("Table/Ranking").text);
        foreach (RankingBoard board in m_Boards)
        {
            board.rankings.Add(new RankingData() { ranking = board.rankings.Count + 1, isMe = true });
        }
        SaveLocalData();
    }

    //-----------------------------------------------------------------------
    public void SaveLocalData()
    {
        UtilFile.Write(GetLocalFileName(), JsonConvert.SerializeObject(m_Boards));
    }
}
