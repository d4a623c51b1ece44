/*
 * Shows the level-up reward popup for the user's current level and pays out gold. ShowView reads
 * the level table row and a common multiplier to fill in the base and ad-boosted amounts. It also
 * reports milestone achievements and analytics, and toggles the reviewLimits objects by
 * user.history.showReview. OnAdsClick pays the multiplied amount, after a rewarded video only when
 * showReview is set, and OnDefaultClick pays the base amount. Both handlers look the row up again
 * from the level at click time and save local data after changing gold.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UILevelUpReward : UIView
{
    public Text title;

    public Text message;
    public Text defaultRewardTitle;
    public Text adsRewardTitle;
    public Text adsRewardAdd;

    /// <summary>
    /// These objects are shown only while user.history.showReview is true, and ShowView sets every
    /// entry each time it opens.
    /// </summary>
    public List<GameObject> reviewLimits = new List<GameObject>();

    public override void ShowView()
    {
        User user = AppManager.Instance.User;
        // Example: a RewardCount1 of 500 and a LevelUpRewardAd value of 3 put 1500 through
        // GetComma for the ad title, 500 for the default title and "x3" in the add label. With no
        // row for the level, the three texts keep whatever they last showed.
        LevelTable levelTable = TableManager.Instance.GetLevel(user.info.Level);
        if(levelTable != null)
        {
            int adsRewardAdd = (int)TableManager.Instance.GetCommon(CommonId.LevelUpRewardAd);
            adsRewardTitle.text = UtilString.GetComma(levelTable.RewardCount1 * adsRewardAdd);
            defaultRewardTitle.text = UtilString.GetComma(levelTable.RewardCount1);
            this.adsRewardAdd.text = "x" + adsRewardAdd.ToString();
        }
    
        gameObject.SetActive(true);
        SoundManager.Instance.PlayOneShot("se_levelup");

        // Achievements are reported only when signed in, and only at exactly levels 10, 20, 30, 40
        // and 50; every other level skips all branches.
        if(GooglePlayManager.Instance.IsAuth)
        {
            if(user.info.Level == 10)
                GooglePlayManager.Instance.ReportProgress("ACHIEVEMENT_ID_LEVEL_10");
            else if(user.info.Level == 20)
                GooglePlayManager.Instance.ReportProgress("ACHIEVEMENT_ID_LEVEL_20");
            else if(user.info.Level == 30)
                GooglePlayManager.Instance.ReportProgress("ACHIEVEMENT_ID_LEVEL_30");
            else if(user.info.Level == 40)
                GooglePlayManager.Instance.ReportProgress("ACHIEVEMENT_ID_LEVEL_40");
            else if(user.info.Level == 50)
                GooglePlayManager.Instance.ReportProgress("ACHIEVEMENT_ID_LEVEL_50");
        }

        UtilAnalytics.LevelUp(user.info.Level);

        if(user.history.showReview == false)
        {
            for(int i = 0; i < reviewLimits.Count; i++)
            {
                reviewLimits[i].SetActive(false);
            }
        }
        else
        {
            for(int i = 0; i < reviewLimits.Count; i++)
            {
                reviewLimits[i].SetActive(true);
            }
        }
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnAdsClick()
    {
        User user = AppManager.Instance.User;
        // With showReview set, the boosted reward needs a loaded and completed rewarded video. On
        // failure a notice shows and the popup stays open, so either button can be pressed again.
        // With no level row nothing happens and the popup stays.
        if(user.history.showReview == true)
        {
            LevelTable levelTable = TableManager.Instance.GetLevel(user.info.Level);
            if(levelTable != null)
            {
                if(AdMobManager.Instance.IsRewardVideoLoaded() == true)
                {
                    AdMobManager.Instance.ShowRewardVideo((success) =>
                    {
                        if(success == true)
                        {
                            // give reward
                            if(levelTable.RewardType1 == ItemType.Gold)
                            {
                                // Only gold rewards are paid; for any other RewardType1 the popup
                                // still closes with nothing added. The multiplier is read again
                                // here rather than taken from ShowView.
                                int adsRewardAdd = (int)TableManager.Instance.GetCommon(CommonId.LevelUpRewardAd);
                                user.info.Gold += levelTable.RewardCount1 * adsRewardAdd;
                                AppManager.Instance.SaveLocalData();
                                UIViewManager.Instance.Top.SetGold(user.info.Gold);
                            }
                            UIViewManager.Instance.RemoveView(this);
                        }
                        else
                        {
                            UIViewManager.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "level_up_reward");
                }
                else
                {
                    AdMobManager.Instance.ShowRewardVideoError();
                }
            }
        }
        else
        {
            // Without showReview the boosted amount is paid with no video, and the popup closes
            // even when the row is missing or not gold.
            LevelTable levelTable = TableManager.Instance.GetLevel(user.info.Level);
            if(levelTable != null && levelTable.RewardType1 == ItemType.Gold)
            {
                int adsRewardAdd = (int)TableManager.Instance.GetCommon(CommonId.LevelUpRewardAd);
                user.info.Gold += levelTable.RewardCount1 * adsRewardAdd;
                AppManager.Instance.SaveLocalData();
                UIViewManager.Instance.Top.SetGold(user.info.Gold);
            }
            UIViewManager.Instance.RemoveView(this);
        }
    }

    public void OnDefaultClick()
    {
        User user = AppManager.Instance.User;
        // The view is removed before the gold is added; the payout below does not use the view and
        // runs either way.
        UIViewManager.Instance.RemoveView(this);

        LevelTable levelTable = TableManager.Instance.GetLevel(user.info.Level);
        if(levelTable != null && levelTable.RewardType1 == ItemType.Gold)
        {
            // Base amount only, without the multiplier; for example, a RewardCount1 of 500 adds
            // 500 gold.
            user.info.Gold += levelTable.RewardCount1;
            AppManager.Instance.SaveLocalData();
            UIViewManager.Instance.Top.SetGold(user.info.Gold);
        }
    }
}
