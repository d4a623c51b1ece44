/*
 * Lobby view that hosts a gold roulette. ShowView builds the widget with two callbacks: OnRullet
 * pays the picked slot's reward, and OnX2 pays it again after a rewarded video. Each callback
 * looks up the table by pickNum, pays only gold, refreshes the top bar and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobbyRoulette : UIView
{
    private UIGameRoulette m_Roulette = null;
    /// <summary>
    /// HideView does not clear this flag, so after a hide the roulette is rebuilt only once
    /// RemoveView resets it.
    /// </summary>
    private bool m_FirstShow = false;

    public override void ShowView()
    {
        if (m_FirstShow == false) // 첫번째 보여지는 경우 생성
        {
            gameObject.SetActive(true);
            m_Roulette = UIGameRoulette.create(gameObject, OnRullet, OnX2);
            m_FirstShow = true;
        }
    }

    public override void HideView()
    {
        // 지워버리자
        gameObject.SetActive(false);
        if (m_Roulette != null)
        {
            GameObject.Destroy(m_Roulette.gameObject);
            m_Roulette = null;
        }
    }

    public override void RemoveView()
    {
        m_FirstShow = false; // 5/25 다시 돌릴 수 있도록 복구
    }

    // NOTE : 골드 받기 처리
    private void OnRullet()
    {
        int  number      = m_Roulette.pickNum;
        RouletteTable table = SingletonMonoBehaviour<TableManager>.Instance.GetRoulette(number);
        if (table != null && table.RewardType == ItemType.Gold)
        {
            User user = SingletonMonoBehaviour<AppManager>.Instance.User;

            user.info.Gold += table.Count;
            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, true);

            // The lock timer restarts only after its remaining time has run out.
            if (user.eventRoulette.GetLeftTime().TotalSeconds <= 0)
            {
                user.eventRoulette.ResetLockTime();
            }

            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
        }
    }

    private void OnX2()
    {
        if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
        {
            // Gold is paid inside the callback and only on success.
            SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((success)=>
            {
                if (success)
                {
                    // This uses the same pickNum as OnRullet, so the payout here adds that slot's
                    // Count a second time.
                    int number = m_Roulette.pickNum;
                    RouletteTable table = SingletonMonoBehaviour<TableManager>.Instance.GetRoulette(number);

                    if (table != null && table.RewardType == ItemType.Gold)
                    {
                        User user = SingletonMonoBehaviour<AppManager>.Instance.User;

                        user.info.Gold += table.Count;
                        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, true);

                        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    }
                }
            }, "lobby_roulette_x2");
        }
        else
        {
            SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
        }
    }
}
