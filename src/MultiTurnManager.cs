using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Photon.Pun;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turn protocol of the online match, spoken through RPCs on the PhotonView of this object. Each
/// client reports its info, rolls and turn ends; the master starts frames and turns and ends the
/// game. In every frame the master plays first, then the other player.
/// </summary>
public class MultiTurnManager : MonoBehaviour
{
    /// <summary>
    /// Seconds for one roll, counted on PhotonNetwork.Time from the roll start.
    /// </summary>
    public const float ROLL_LIMIT = 20f;

    public Action<UserInfo> OnRecvUserInfo;
    public Action<List<ItemInventory.ItemSlot>> OnRecvOpponetItemSlots;
    public Action<int> OnRecvFrameStart;
    public Action<int> OnRecvTurnStart;
    public Action<bool> OnRecvTurnFinish;
    public Action<bool> OnRecvRollStart;
    public Action OnRecvRollBall;
    public Action<int, BowlingScore, List<int>> OnRecvRollFinish;
    public Action OnRecvGameEnd;

    int m_TotalFrame = 0;
    int m_Frame = 0;
    int m_TurnPlayer = 0;
    double m_RollStartTime = 0;
    bool m_GameEnd = false;
    UserInfo m_Opponet = new UserInfo();
    List<ItemInventory.ItemSlot> m_OpponetSlots = new List<ItemInventory.ItemSlot>();
    // Master only: players that sent Ready, and players that finished the current frame.
    HashSet<int> m_ReadyPlayers = new HashSet<int>();
    HashSet<int> m_FinishedPlayers = new HashSet<int>();

    public UserInfo Opponet
    {
        get { return m_Opponet; }
    }

    PhotonView View
    {
        get { return GetComponent<PhotonView>(); }
    }

    //-----------------------------------------------------------------------
    public void Init(int totalFrame)
    {
        m_TotalFrame = totalFrame;
        m_Frame = 0;
        m_TurnPlayer = 0;
        m_GameEnd = false;
        m_ReadyPlayers.Clear();
        m_FinishedPlayers.Clear();
    }

    //-----------------------------------------------------------------------
    public int GetFrame()
    {
        return m_Frame;
    }

    //-----------------------------------------------------------------------
    public int GetTurnPlayer()
    {
        return m_TurnPlayer;
    }

    //-----------------------------------------------------------------------
    public float GetRemainingSecondsInRoll()
    {
        return Mathf.Max(0f, ROLL_LIMIT - (float)(PhotonNetwork.Time - m_RollStartTime));
    }

    /// <summary>
    /// The opponent's equipped slot of that type; an empty slot (no ItemTable) when none.
    /// </summary>
    public ItemInventory.ItemSlot GetOpponetSlot(ItemType type)
    {
        for (int i = 0; i < m_OpponetSlots.Count; ++i)
        {
            ItemTable table = m_OpponetSlots[i].ItemTable;
            if (table != null && table.Type == type)
            {
                return m_OpponetSlots[i];
            }
        }
        return new ItemInventory.ItemSlot();
    }

    //-----------------------------------------------------------------------
    public void SendC_UserInfo(UserInfo info, List<ItemInventory.ItemSlot> slots)
    {
        View.RPC("RecvUserInfo", RpcTarget.Others, JsonConvert.SerializeObject(info), JsonConvert.SerializeObject(slots));
    }

    //-----------------------------------------------------------------------
    public void SendC_SlotInfo(List<ItemInventory.ItemSlot> slots)
    {
        View.RPC("RecvSlotInfo", RpcTarget.Others, JsonConvert.SerializeObject(slots));
    }

    //-----------------------------------------------------------------------
    public void SendC_Ready()
    {
        View.RPC("RecvReady", RpcTarget.MasterClient);
    }

    //-----------------------------------------------------------------------
    public void SendC_RollStart()
    {
        View.RPC("RecvRollStart", RpcTarget.All);
    }

    //-----------------------------------------------------------------------
    public void SendC_RollBall()
    {
        View.RPC("RecvRollBall", RpcTarget.Others);
    }

    /// <summary>
    /// The score is also published as JSON in the local player's "PS" property, where the master
    /// and the result screen read the opponent's score.
    /// </summary>
    public void SendC_RollFinish(BowlingScore score, List<int> remainPins)
    {
        string json = JsonConvert.SerializeObject(score);
        PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { { "PS", json } });
        View.RPC("RecvRollFinish", RpcTarget.All, json, remainPins.ToArray());
    }

    //-----------------------------------------------------------------------
    public void SendC_TurnFinish()
    {
        View.RPC("RecvTurnFinish", RpcTarget.MasterClient);
    }

    /// <summary>
    /// Master: the master plays first in a frame, the other player once the master has finished.
    /// </summary>
    public void SendM_TurnStart()
    {
        if (m_GameEnd)
        {
            return;
        }
        int next = PhotonNetwork.LocalPlayer.ActorNumber;
        if (m_FinishedPlayers.Contains(next) && PhotonNetwork.PlayerListOthers.Length > 0)
        {
            next = PhotonNetwork.PlayerListOthers[0].ActorNumber;
        }
        View.RPC("RecvTurnStart", RpcTarget.All, next);
    }

    /// <summary>
    /// Master: never starts a frame past the last one; the game ends there instead.
    /// </summary>
    public void SendM_FrameStart()
    {
        if (m_Frame >= m_TotalFrame)
        {
            SendM_GameEnd();
            return;
        }
        View.RPC("RecvFrameStart", RpcTarget.All, m_Frame + 1);
    }

    //-----------------------------------------------------------------------
    public void SendM_GameEnd()
    {
        View.RPC("RecvGameEnd", RpcTarget.All);
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvUserInfo(string info, string slots)
    {
        m_Opponet = JsonConvert.DeserializeObject<UserInfo>(info);
        m_OpponetSlots = JsonConvert.DeserializeObject<List<ItemInventory.ItemSlot>>(slots);
        if (OnRecvUserInfo != null)
        {
            OnRecvUserInfo(m_Opponet);
        }
        if (OnRecvOpponetItemSlots != null)
        {
            OnRecvOpponetItemSlots(m_OpponetSlots);
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvSlotInfo(string slots)
    {
        m_OpponetSlots = JsonConvert.DeserializeObject<List<ItemInventory.ItemSlot>>(slots);
        if (OnRecvOpponetItemSlots != null)
        {
            OnRecvOpponetItemSlots(m_OpponetSlots);
        }
    }

    /// <summary>
    /// Master: once both players are ready the first frame and its first turn start.
    /// </summary>
    [PunRPC]
    void RecvReady(PhotonMessageInfo info)
    {
        m_ReadyPlayers.Add(info.Sender.ActorNumber);
        if (m_ReadyPlayers.Count == 2 && m_Frame == 0)
        {
            SendM_FrameStart();
            SendM_TurnStart();
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvRollStart(PhotonMessageInfo info)
    {
        m_RollStartTime = info.SentServerTime;
        if (OnRecvRollStart != null)
        {
            OnRecvRollStart(info.Sender.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber);
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvRollBall()
    {
        if (OnRecvRollBall != null)
        {
            OnRecvRollBall();
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvRollFinish(string score, int[] remainPins, PhotonMessageInfo info)
    {
        BowlingScore bowlingScore = JsonConvert.DeserializeObject<BowlingScore>(score);
        if (OnRecvRollFinish != null)
        {
            OnRecvRollFinish(info.Sender.ActorNumber, bowlingScore, new List<int>(remainPins));
        }
    }

    /// <summary>
    /// Master: all is true once both players have finished the current frame.
    /// </summary>
    [PunRPC]
    void RecvTurnFinish(PhotonMessageInfo info)
    {
        m_FinishedPlayers.Add(info.Sender.ActorNumber);
        if (OnRecvTurnFinish != null)
        {
            OnRecvTurnFinish(m_FinishedPlayers.Count >= 2);
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvTurnStart(int turnPlayer)
    {
        m_TurnPlayer = turnPlayer;
        if (OnRecvTurnStart != null)
        {
            OnRecvTurnStart(turnPlayer);
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvFrameStart(int frame)
    {
        m_Frame = frame;
        m_FinishedPlayers.Clear();
        if (OnRecvFrameStart != null)
        {
            OnRecvFrameStart(frame);
        }
    }

    //-----------------------------------------------------------------------
    [PunRPC]
    void RecvGameEnd()
    {
        m_GameEnd = true;
        if (OnRecvGameEnd != null)
        {
            OnRecvGameEnd();
        }
    }
}
