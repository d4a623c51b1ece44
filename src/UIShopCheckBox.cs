/*
 * Detail view for one shop box, opened with box_id in its message. ShowView loads the box and
 * shows its name, icon, piece count and the qualities it can yield. It then shows the ad panel for
 * a free box or the gold panel for a paid one. Update keeps a free box's countdown current and
 * closes the view when it runs out. The click handlers spend an ad view or gold, save local data
 * and push UIBoxOpen with the same box id. When gold is short, they offer a message box whose ok
 * clears all views and switches the bottom bar to the shop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIShopCheckBox : UIView
{
    public Text boxName;
    public Image boxIcon;
    public Text piece;

    public Image cardType1;
    public Image cardType2;
    public GameObject cardType4;

    /// <summary>
    /// ShowView sets this from box_id. Update and OnNormalByAdsClick skip their work while it is
    /// null.
    /// </summary>
    ItemBox m_ItemBox;

    // ads
    public GameObject adsBoxRoot;
    public GameObject adsTimeLeftRoot;
    public Text adsTimeLeft;
    // gold
    public GameObject goldBoxRoot;
    public Text goldValue1;
    public Text goldValue2;
    public GameObject disableAdsBox;
    public GameObject disableGoldBox;

    public GameObject x5Root;
    public Text x5Price;
    public Text x5Total;

    public override void ShowView()
    {
        gameObject.SetActive(true);
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        // Both disable overlays are reset on every show, so state left by an earlier box does not
        // carry over.
        disableAdsBox.SetActive(false);
        disableGoldBox.SetActive(false);

        if (InMessage.ContainsKey("box_id"))
        {
            int id = (int)InMessage["box_id"];
            Shop shop = user.shop;
            m_ItemBox = shop.GetBox(id);
            boxName.text = UtilLocal.Get(m_ItemBox.BoxTable.boxName);
            boxIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(m_ItemBox.BoxTable.iconName);
            piece.text = "x " + m_ItemBox.BoxTable.getTotal;

            // Collects, in table order, each quality with a positive value. One quality shows one
            // icon and two show two; any other count, including none, three or four, shows
            // cardType4. Example: normal 0, rare 60, epic 40, legend 0 gives Rare and Epic, so
            // cardType1 shows Icon_Quality_Rare and cardType2 shows Icon_Quality_Epic.
            List<ItemQuality> qualities = new List<ItemQuality>();
            if (m_ItemBox.BoxTable.normal > 0) qualities.Add(ItemQuality.Normal);
            if (m_ItemBox.BoxTable.rare > 0) qualities.Add(ItemQuality.Rare);
            if (m_ItemBox.BoxTable.epic > 0) qualities.Add(ItemQuality.Epic);
            if (m_ItemBox.BoxTable.legend > 0) qualities.Add(ItemQuality.Legend);
            cardType1.gameObject.SetActive(false);
            cardType2.gameObject.SetActive(false);
            cardType4.SetActive(false);
            if (qualities.Count == 1)
            {
                cardType1.gameObject.SetActive(true);
                cardType1.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("Icon_Quality_" + qualities[0].ToString());
            }
            else if (qualities.Count == 2)
            {
                cardType1.gameObject.SetActive(true);
                cardType2.gameObject.SetActive(true);
                cardType1.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("Icon_Quality_" + qualities[0].ToString());
                cardType2.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite("Icon_Quality_" + qualities[1].ToString());
            }
            else
            {
                cardType4.SetActive(true);
            }
            // A free box shows the ad panel with its countdown, and disableAdsBox covers it when
            // no ads are left. A paid box shows both gold prices.
            if (m_ItemBox.BoxTable.priceType == PriceType.Free)
            {
                adsBoxRoot.SetActive(true);
                goldBoxRoot.SetActive(false);
                adsTimeLeftRoot.SetActive(true);
                adsTimeLeft.text = m_ItemBox.GetTimeLeftString();
                x5Root.SetActive(false);
                if (!m_ItemBox.IsLeftAd())
                {
                    disableAdsBox.SetActive(true);
                }
            }
            else
            {
                adsBoxRoot.SetActive(false);
                goldBoxRoot.SetActive(true);
                x5Root.SetActive(true);
                goldValue1.text = UtilString.GetComma(m_ItemBox.BoxTable.count);
                goldValue2.text = UtilString.GetComma(m_ItemBox.BoxTable.adCount);
                // detail
                bool hasCollectItem = false;
                if (m_ItemBox.BoxTable.normal > 0 && user.inventory.IsExistCollectItem(ItemQuality.Normal))
                {
                    hasCollectItem = true;
                }
                if (m_ItemBox.BoxTable.rare > 0 && user.inventory.IsExistCollectItem(ItemQuality.Rare))
                {
                    hasCollectItem = true;
                }
                if (m_ItemBox.BoxTable.epic > 0 && user.inventory.IsExistCollectItem(ItemQuality.Epic))
                {
                    hasCollectItem = true;
                }
                if (m_ItemBox.BoxTable.legend > 0 && user.inventory.IsExistCollectItem(ItemQuality.Legend))
                {
                    hasCollectItem = true;
                }
                if (!hasCollectItem)
                {
                    disableGoldBox.SetActive(true);
                    x5Root.SetActive(false);
                }
                else
                {
                    x5Root.SetActive(true);
                    x5Price.text = UtilString.GetComma(m_ItemBox.BoxTable.x5Count);
                    x5Total.text = UtilLocal.Get(309);
                }
            }
        }
    }

    /// <summary>
    /// For a free box, redraws the countdown each frame and removes the view once time left reaches
    /// zero or below.
    /// </summary>
    private void Update()
    {
        if(m_ItemBox != null)
        {
            if (m_ItemBox.BoxTable.priceType == PriceType.Free)
            {
                TimeSpan lockTimeLeft = m_ItemBox.GetTimeLeft();
                adsTimeLeft.text = m_ItemBox.GetTimeLeftString();
                if (lockTimeLeft.TotalSeconds <= 0)
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
                }
            }
        }
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnClose()
    {
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }

    /// <summary>
    /// Only free boxes take this path. A completed video increments adShowCount on the shop box
    /// with id 1 and saves. This view is then removed and UIBoxOpen is pushed for m_ItemBox's id. A
    /// failed video shows notice 21 and keeps the view open.
    /// </summary>
    public void OnNormalByAdsClick()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (m_ItemBox != null)
        {
            if (m_ItemBox.BoxTable.priceType == PriceType.Free)
            {
                // ads
                if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                {
                    SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                    {
                        if (success)
                        {
                            ItemBox itemBox = user.shop.GetBox(1);
                            if (itemBox != null)
                            {
                                itemBox.adShowCount++;
                                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
                                Dictionary<string, object> message = new Dictionary<string, object>();
                                message.Add("box_id", m_ItemBox.Id);
                                SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIBoxOpen), message);
                            }
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "shop_adsbox_open");
                }
                else SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
            }
        }
    }

    /// <summary>
    /// Charges count gold when the balance is at least that much: 500 gold against a count of 500
    /// leaves 0. The view is removed before the gold is taken and UIBoxOpen is pushed.
    /// </summary>
    public void OnGoldBoxClick()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (m_ItemBox.BoxTable.priceType == PriceType.Gold)
        {
            if (user.info.Gold >= m_ItemBox.BoxTable.count)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
                user.info.Gold -= m_ItemBox.BoxTable.count;
                SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, false);
                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                Dictionary<string, object> message = new Dictionary<string, object>();
                message.Add("box_id", m_ItemBox.Id);
                SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIBoxOpen), message);
            }
            else
            {
                System.Action ok = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                };
                System.Action cancel = () =>
                {

                };
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(ok, cancel);
            }
        }
    }

    /// <summary>
    /// Checks the balance against adCount and removes this view before the video plays. Gold is
    /// taken only when the video completes, so a failed or unloaded video costs nothing.
    /// </summary>
    public void OnGoldBoxByAdsClick()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (m_ItemBox.BoxTable.priceType == PriceType.Gold)
        {
            if (user.info.Gold >= m_ItemBox.BoxTable.adCount)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
                // ads
                if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                {
                    SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                    {
                        if (success)
                        {
                            user.info.Gold -= m_ItemBox.BoxTable.adCount;
                            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, false);
                            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                            Dictionary<string, object> message = new Dictionary<string, object>();
                            message.Add("box_id", m_ItemBox.Id);
                            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIBoxOpen), message);
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "shop_goldbox_sale");
                }
                else SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
            }
            else
            {
                System.Action ok = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                };
                System.Action cancel = () =>
                {

                };
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(ok, cancel);
            }
        }

       
    }

    /// <summary>
    /// Same flow as the single ad purchase, but it charges x5Count and adds piece_count from
    /// x5CountTotal next to box_id in the message for UIBoxOpen.
    /// </summary>
    public void OnGoldBoxBy5AdsClick()
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (m_ItemBox.BoxTable.priceType == PriceType.Gold)
        {
            if (user.info.Gold >= m_ItemBox.BoxTable.x5Count)
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
                // ads
                if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                {
                    SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                    {
                        if (success)
                        {
                            user.info.Gold -= m_ItemBox.BoxTable.x5Count;
                            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, false);
                            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                            Dictionary<string, object> message = new Dictionary<string, object>();
                            message.Add("box_id", m_ItemBox.Id);
                            message.Add("piece_count", m_ItemBox.BoxTable.x5CountTotal);
                            SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIBoxOpen), message);
                        }
                        else
                        {
                            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(21));
                        }
                    }, "shop_goldbox_x5");
                }
                else SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
            }
            else
            {
                System.Action ok = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                };
                System.Action cancel = () =>
                {

                };
                SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(ok, cancel);
            }
        }
    }
}
