using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The roulette wheel (prefab "UI/UIGameRoulette"). A spin is free once the roulette lock has run
/// out, and costs an ad while ad spins remain; it turns the wheel for a while, sets pickNum
/// (1..the RouletteTable rows) and calls onRullet. The x2 button then calls onX2 once.
/// </summary>
public class UIGameRoulette : MonoBehaviour
{
    const float SpinTime = 3f;

    public Transform wheel;
    public GameObject x2Button;

    public int pickNum = 0;

    private Action m_OnRullet = null;
    private Action m_OnX2 = null;
    private bool m_Spinning = false;

    //-----------------------------------------------------------------------
    public static UIGameRoulette create(GameObject parent, Action onRullet, Action onX2)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UI/UIGameRoulette"), parent.transform);
        UIGameRoulette roulette = go.GetComponent<UIGameRoulette>();
        roulette.m_OnRullet = onRullet;
        roulette.m_OnX2 = onX2;
        roulette.x2Button.SetActive(false);
        return roulette;
    }

    //-----------------------------------------------------------------------
    public void OnSpinClick()
    {
        if (m_Spinning)
        {
            return;
        }

        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        EventRoulette roulette = user.eventRoulette;
        if (roulette.GetLeftTime().TotalSeconds <= 0)
        {
            StartCoroutine(CoSpin());
        }
        else if (roulette.IsLeftAd() == false)
        {
            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(282));
        }
        else if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
        {
            SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((success) =>
            {
                if (success)
                {
                    roulette.adShowCount++;
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    StartCoroutine(CoSpin());
                }
                else
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                }
            }, "lobby_roulette_spin");
        }
        else
        {
            SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
        }
    }

    /// <summary>
    /// Five turns and the slot of the pick, slowing down to a stop.
    /// </summary>
    private IEnumerator CoSpin()
    {
        m_Spinning = true;
        x2Button.SetActive(false);

        int count = 0;
        while (SingletonMonoBehaviour<TableManager>.Instance.GetRoulette(count + 1) != null)
        {
            count++;
        }
        int pick = UnityEngine.Random.Range(1, count + 1);
        float angle = 360f * 5 + 360f / count * (pick - 1);

        for (float time = 0f; time < SpinTime; time += Time.deltaTime)
        {
            float t = time / SpinTime;
            wheel.localEulerAngles = new Vector3(0f, 0f, -angle * (1f - (1f - t) * (1f - t)));
            yield return null;
        }
        wheel.localEulerAngles = new Vector3(0f, 0f, -angle);

        pickNum = pick;
        m_Spinning = false;
        x2Button.SetActive(true);
        m_OnRullet();
    }

    //-----------------------------------------------------------------------
    public void OnX2Click()
    {
        if (m_Spinning || x2Button.activeSelf == false)
        {
            return;
        }
        // With no ad ready the caller only says so, and the button stays for another try.
        if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
        {
            x2Button.SetActive(false);
        }
        m_OnX2();
    }
}
