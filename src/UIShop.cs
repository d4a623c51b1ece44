/*
 * Runs the shop screen. InitView binds each box slot and gold slot, by index, to the user's shop
 * data and wires its button to an id. ShowView refreshes texts, store prices and package
 * visibility, and Update redraws the countdown of the first box and first gold slot each frame.
 * The click handlers either push a follow-up view that carries an id in a message dictionary, or
 * finish a reward-video or in-app purchase. They then change gold, inventory or owned packages,
 * save local data and call ShowView again. Update reads fields that InitView assigns, so InitView
 * must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Purchasing;


public class UIShop : UIView
{
    /// <summary>
    /// Inspector-wired widgets for one box slot. InitView fills itemBox from the shop box at the
    /// same index, so boxes needs at least as many entries as shop.Boxes.
    /// </summary>
    [System.Serializable]
    public class Box
    {
        public ItemBox itemBox;
        public Button button;
        public Image boxIcon;
        public Text boxName;
        public Animator boxAnim;
        public GameObject remainTimeRoot;
        public Text remainTime;
        public Text open;
        public GameObject adsRoot;
        public Text goldValue;
    }
    public List<Box> boxes;

    /// <summary>
    /// Widgets for one gold slot. InitView fills goldProduct from GetGoldProducts at the same
    /// index, so goldItems needs at least as many entries as that list.
    /// </summary>
    [System.Serializable]
    public class GoldListItem
    {
        public GoldProduct goldProduct;
        public Button button;
        public Text title;
        public Text price;
        public Text receive;
        public GameObject leftTimeRoot;
        public Text leftTime;
        public GameObject open;
        public GameObject adsRoot;
    }
    public List<GoldListItem> goldItems;

    // no ads
    public GameObject packageRoot;
    /// <summary>
    /// ShowView hides noAdsRoot once package 1 is owned. packageRoot, declared above under the same
    /// heading, is toggled by ownership of package 2.
    /// </summary>
    public GameObject noAdsRoot;
    public Text noAdsTitle;
    public Text noAdsPrice;
    // start package
    public GameObject startPackageRoot;
    public Text startPackageTitle;
    public Text startPackagePrice;

    /// <summary>
    /// Each id is copied into a local declared inside the loop, so every listener captures its own
    /// value and not the shared loop counter. Listeners are cleared first, so running InitView
    /// again does not stack duplicate handlers.
    /// </summary>
    public override void InitView()
    {
        // boxes
        Shop shop = SingletonMonoBehaviour<AppManager>.Instance.User.shop;
        for (int i = 0; i < shop.Boxes.Count; i++)
        {
            int id = shop.Boxes[i].Id;
            boxes[i].itemBox = shop.Boxes[i];
            boxes[i].boxIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(shop.Boxes[i].BoxTable.iconName);
            boxes[i].boxName.text = UtilLocal.Get(shop.Boxes[i].BoxTable.boxName);
            // Only gold-priced boxes get a cost text. For other price types, goldValue keeps
            // whatever text it already had.
            if (boxes[i].itemBox.BoxTable.priceType == PriceType.Gold) boxes[i].goldValue.text = UtilString.GetComma(boxes[i].itemBox.BoxTable.count);
            boxes[i].button.onClick.RemoveAllListeners();
            boxes[i].button.onClick.AddListener(() =>
            {
                OnBoxClick(id);
            });
        }

        List<GoldProduct> products = shop.GetGoldProducts();
        for (int i = 0; i < products.Count; i++)
        {
            int id = products[i].id;
            goldItems[i].goldProduct = products[i];
            goldItems[i].button.onClick.RemoveAllListeners();
            goldItems[i].button.onClick.AddListener(() =>
            {
                OnGoldClick(id);
            });
        }
    }

    /// <summary>
    /// Refreshes everything that can change between visits. Each successful purchase also calls it,
    /// so an owned package's offer disappears at once.
    /// </summary>
    public override void ShowView()
    {
        gameObject.SetActive(true);
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(true);
        SingletonMonoBehaviour<TutorialManager>.Instance.CheckOpenBox();
        Shop shop = SingletonMonoBehaviour<AppManager>.Instance.User.shop;
        List<GoldProduct> products = shop.GetGoldProducts();
        for(int i = 0; i < products.Count; i++)
        {
            // Gold-priced slots show the random reward range: min 100 and max 300 reads "100 ~
            // 300". In-app slots show the fixed minCount1 and the store price, and the store title
            // replaces the localized title set just before it.
            if(products[i].goldProductTable.priceType == PriceType.Gold)
            {
                goldItems[i].title.text = UtilLocal.Get(products[i].goldProductTable.goldName);
                goldItems[i].receive.text = UtilString.GetComma(products[i].goldProductTable.minCount1) + " ~ " + UtilString.GetComma(products[i].goldProductTable.maxCount1);
            }
            else if(products[i].goldProductTable.priceType == PriceType.InApp)
            {
                goldItems[i].title.text = UtilLocal.Get(products[i].goldProductTable.goldName);
                goldItems[i].receive.text = UtilString.GetComma(products[i].goldProductTable.minCount1);
                goldItems[i].title.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(products[i].goldProductTable.google_Id);
                goldItems[i].price.text = SingletonMonoBehaviour<InAppManager>.Instance.GetPrice(products[i].goldProductTable.google_Id); 
            }
        }

        // package
        PackageTable noAdsTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(1);
        PackageTable startpackTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(2);
        // Each package block runs only when its table row exists. When a row is missing, its root
        // keeps its previous active state.
        if(noAdsTable != null)
        {
            noAdsTitle.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(noAdsTable.google_Id);
            noAdsPrice.text = SingletonMonoBehaviour<InAppManager>.Instance.GetPrice(noAdsTable.google_Id);
            History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
            if (history.IsOwnPackage(1))
            {
                noAdsRoot.gameObject.SetActive(false);
            }
            else
            {
                noAdsRoot.gameObject.SetActive(true);
            }
        }
        if(startpackTable != null)
        {
            startPackageTitle.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(startpackTable.google_Id);
            startPackagePrice.text = SingletonMonoBehaviour<InAppManager>.Instance.GetPrice(startpackTable.google_Id);
            History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
            if (history.IsOwnPackage(2))
            {
                packageRoot.SetActive(false);
            }
            else
            {
                packageRoot.SetActive(true);
            }
        }
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Closing the shop while the tutorial is on its shop step moves the tutorial to its end state.
    /// </summary>
    public override void RemoveView()
    {
        if (SingletonMonoBehaviour<TutorialManager>.Instance.IsShop())
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.TutorialEnd);
        }
    }

    /// <summary>
    /// Only the first box and the first gold slot are handled here. When time left is positive, the
    /// countdown shows and the open label is hidden. At zero or below, the open label shows and the
    /// box animation runs again.
    /// </summary>
    void Update()
    {
        if(boxes[0].itemBox.GetTimeLeft().TotalSeconds > 0)
        {
            boxes[0].open.gameObject.SetActive(false);
            boxes[0].remainTimeRoot.SetActive(true);
            boxes[0].boxAnim.enabled = false;
            boxes[0].remainTime.text = boxes[0].itemBox.GetTimeLeftString();
            if (boxes[0].itemBox.IsLeftAd())
            {
                boxes[0].adsRoot.SetActive(true);
            }
            else
            {
                boxes[0].adsRoot.SetActive(false);
            }
        }
        else
        {
            boxes[0].open.gameObject.SetActive(true);
            boxes[0].remainTimeRoot.SetActive(false);
            boxes[0].adsRoot.SetActive(false);
            boxes[0].boxAnim.enabled = true;
        }

        // For the gold slot the ads badge stays on for the whole countdown, with no check for
        // remaining ads.
        if(goldItems[0].goldProduct.GetTimeLeft().TotalSeconds > 0)
        {
            goldItems[0].open.gameObject.SetActive(false);
            goldItems[0].leftTimeRoot.SetActive(true);
            goldItems[0].leftTime.text = goldItems[0].goldProduct.GetTimeLeftString();
            goldItems[0].adsRoot.SetActive(true);
        }
        else
        {
            goldItems[0].open.gameObject.SetActive(true);
            goldItems[0].leftTimeRoot.SetActive(false);
            goldItems[0].adsRoot.SetActive(false);
        }
    }

    /// <summary>
    /// The box is looked up again by id, so an id the shop does not find does nothing. Any box that
    /// is found moves the tutorial to ShopNoticeEnd.
    /// </summary>
    public void OnBoxClick(int id)
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        ItemBox itemBox = user.shop.GetBox(id);
        if (itemBox != null)
        {
            SingletonMonoBehaviour<TutorialManager>.Instance.ChangeState(TutorialManager.State.ShopNoticeEnd);
            
            // A free box whose timer has run out opens at once: LockTime is set to now and saved
            // before UIBoxOpen is pushed, which starts the next wait. A free box still waiting,
            // and any paid box, go to UIShopCheckBox instead.
            if (itemBox.BoxTable.priceType == PriceType.Free)
            {
                if (itemBox.GetTimeLeft().TotalSeconds <= 0)
                {
                    itemBox.LockTime = System.DateTime.Now;
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    message.Add("box_id", id);
                    SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIBoxOpen), message);
                }
                else
                {
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    message.Add("box_id", id);
                    SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIShopCheckBox), message);
                }
            }
            else
            {
                Dictionary<string, object> message = new Dictionary<string, object>();
                message.Add("box_id", id);
                SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIShopCheckBox), message);
            }
        }
    }

    public void OnGoldClick(int id)
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        GoldProduct goldProduct = user.shop.GetGoldProduct(id);
        if (goldProduct != null)
        {
            if (goldProduct.goldProductTable.priceType == PriceType.Gold)
            {
                // The cooldown is read from the first gold slot. While it runs, the reward needs a
                // completed reward video. Once it ends, the reward is free and ResetLockTime
                // starts the next cooldown.
                if (goldItems[0].goldProduct.GetTimeLeft().TotalSeconds > 0)
                {
                    if (SingletonMonoBehaviour<AdMobManager>.Instance.IsRewardVideoLoaded())
                    {
                        SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideo((bool success) =>
                        {
                            if (success)
                            {
                                // Random.Range with ints leaves out its upper bound, so the +1
                                // makes maxCount1 reachable: min 100 and max 200 give any value
                                // from 100 to 200.
                                int gold = Random.Range(goldProduct.goldProductTable.minCount1, goldProduct.goldProductTable.maxCount1 + 1);
                                user.info.Gold += gold;
                                SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, true);
                                SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                                SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(22, gold.ToString() + " " + UtilLocal.Get(6)));
                            }
                        }, "shop_gold");
                    }
                    else SingletonMonoBehaviour<AdMobManager>.Instance.ShowRewardVideoError();
                }
                else
                {
                    int gold = Random.Range(goldProduct.goldProductTable.minCount1, goldProduct.goldProductTable.maxCount1 + 1);
                    user.info.Gold += gold;
                    goldItems[0].goldProduct.ResetLockTime();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, true);
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(22, gold.ToString() + " " + UtilLocal.Get(6)));
                }
            }
            else if (goldProduct.goldProductTable.priceType == PriceType.InApp)
            {
                // In-app gold is bought from the confirm box, as the start package is.
                Dictionary<string, object> message = new Dictionary<string, object>();
                message.Add("gold_id", id);
                System.Action ok = () =>
                {
                    SingletonMonoBehaviour<InAppManager>.Instance.BuyProduct(goldProduct.goldProductTable.google_Id, (bool success, string inappId, PurchaseFailureReason reason) =>
                    {
                        if (success)
                        {
                            // Success adds the fixed minCount1. When receiveType2 is RemoveAds,
                            // package 1 is also marked as owned, so ShowView hides the no-ads
                            // offer. A failed purchase changes nothing.
                            user.info.Gold += goldProduct.goldProductTable.minCount1;
                            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, true);
                            if (goldProduct.goldProductTable.receiveType2 == ItemType.RemoveAds)
                            {
                                user.history.AddOwnPackage(1);
                            }
                            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                            ShowView();
                            SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(22, SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(goldProduct.goldProductTable.google_Id)));
                        }
                    });
                };
                // The ok action runs only when the confirm view calls it. The cancel action is
                // null, and UIShopBuyGold checks for null before calling it.
                UIShopBuyGold uiShopBuyGold = (UIShopBuyGold)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIShopBuyGold), message);
                uiShopBuyGold.Create(ok, null);
            }
        }
    }

    /// <summary>
    /// Buys package 1 directly, with no confirm view. On success the table row's id is recorded as
    /// owned and saved, and ShowView hides the offer. A failed purchase, or a missing row, leaves
    /// everything unchanged.
    /// </summary>
    public void OnRemoveAdsClick()
    {
        PackageTable noAdsTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(1);
        if(noAdsTable != null)
        {
            SingletonMonoBehaviour<InAppManager>.Instance.BuyProduct(noAdsTable.google_Id, (bool success, string inappId, PurchaseFailureReason reason) => 
            {
                if (success)
                {
                    History history = SingletonMonoBehaviour<AppManager>.Instance.User.history;
                    history.AddOwnPackage(noAdsTable.id);
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    ShowView();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(22, SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(noAdsTable.google_Id)));
                }
            });
        }
    }

    /// <summary>
    /// Pushes the package confirm view with package_id 2. The table row is fetched and the purchase
    /// starts only inside the ok action; cancel does nothing.
    /// </summary>
    public void OnStartPackageClick()
    {
        Dictionary<string, object> message = new Dictionary<string, object>();
        message.Add("package_id", 2);
        System.Action ok = () =>
        {
            PackageTable startPackageTable = SingletonMonoBehaviour<TableManager>.Instance.GetPackage(2);
            SingletonMonoBehaviour<InAppManager>.Instance.BuyProduct(startPackageTable.google_Id, (bool success, string inappId, PurchaseFailureReason reason) =>
            {
                if (success)
                {
                    // Grants each reward by type. Gold is added to the balance, and items go to
                    // the inventory unless link_Id is -1. Heart adds to playPoint, and RemoveAds
                    // marks package 1 as owned. Other types are skipped.
                    List<PackageTable.Item> list = startPackageTable.GetReceiveItems();
                    User user = SingletonMonoBehaviour<AppManager>.Instance.User;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].receiveType == ItemType.Gold)
                        {
                            user.info.Gold += list[i].count;
                            SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold, false);
                        }
                        else if (list[i].receiveType == ItemType.Item)
                        {
                            if (list[i].link_Id != -1)
                            {
                                user.inventory.AddItem(list[i].link_Id, list[i].count);
                            }
                        }
                        else if (list[i].receiveType == ItemType.Heart)
                        {
                            user.stagePlay.playPoint += list[i].count;
                        }
                        else if (list[i].receiveType == ItemType.RemoveAds)
                        {
                            user.history.AddOwnPackage(1);
                        }
                    }
                    
                    // Package 2 is recorded after the loop, so ShowView hides the start offer, and
                    // also the no-ads offer if the list held RemoveAds.
                    user.history.AddOwnPackage(2);
                    SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                    ShowView();
                    SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(22, SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(startPackageTable.google_Id)));
                }
            });
        };
        System.Action cancel = () =>
        {

        };
        UIShopPackage uiShopPackage = (UIShopPackage)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIShopPackage), message);
        uiShopPackage.Create(ok, cancel);
    }

}
