/*
 * Covers the shop. The timed box opens free, then by ads up to a limit. The gold box is bought
 * with gold. Free gold falls back to ad-paid gold. In-app gold and packages are granted only once
 * the purchase stub approves their product id. OpenShop goes from the lobby to the shop tab, and
 * Pieces sums item pieces over the given qualities, which is how each test measures what a box
 * gave.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using Newtonsoft.Json;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : Game
{
    UIShop OpenShop()
    {
        LaunchToLobby();
        UIViewManager.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
        Wait(0.2f);
        return Front<UIShop>();
    }

    int Pieces(params ItemQuality[] qualities) =>
        User.inventory.Items.Where(x => qualities.Contains(x.ItemTable.Quality)).Sum(x => x.Piece);

    [Fact]
    public void TheTimedBoxOpensFreeThenLocksAndOpensByAdWhileAdsRemain()
    {
        UIShop shop = OpenShop();
        ItemBox box = User.shop.GetBox(1);
        Assert.True(shop.boxes[0].open.gameObject.activeSelf);
        // A free open adds 3 Normal or Rare pieces, shows text 1060, and locks the box for more
        // than 239 minutes. The box then shows its timer and ad option.
        int before = Pieces(ItemQuality.Normal, ItemQuality.Rare);

        shop.OnBoxClick(1);
        Assert.Contains(UtilLocal.Get(1060), Screen());
        Assert.Equal(before + 3, Pieces(ItemQuality.Normal, ItemQuality.Rare));
        Assert.True(box.GetTimeLeft() > TimeSpan.FromMinutes(239));
        Front<UIBoxOpen>().OnCloseClick();
        Wait(0.1f);
        Assert.True(shop.boxes[0].remainTimeRoot.activeSelf);
        Assert.True(shop.boxes[0].adsRoot.activeSelf);

        // While the lock runs, each of three ad opens adds pieces and raises adShowCount by one.
        // After the third, the ad option is hidden and the check box shows it disabled.
        for (int i = 1; i <= 3; i++)
        {
            int pieces = Pieces(ItemQuality.Normal, ItemQuality.Rare);
            shop.OnBoxClick(1);
            UIShopCheckBox check = Front<UIShopCheckBox>();
            Assert.True(check.adsBoxRoot.activeSelf);
            Assert.False(check.disableAdsBox.activeSelf);
            check.OnNormalByAdsClick();
            Wait(0.1f);
            Front<UIBoxOpen>().OnCloseClick();
            Wait(0.1f);
            Assert.True(Pieces(ItemQuality.Normal, ItemQuality.Rare) > pieces);
            Assert.Equal(i, box.adShowCount);
        }
        Assert.False(shop.boxes[0].adsRoot.activeSelf);
        shop.OnBoxClick(1);
        Assert.True(Front<UIShopCheckBox>().disableAdsBox.activeSelf);

        // Writing a long-past m_LockTime ends the lock. The next free open clears adShowCount and
        // starts a new lock, which is saved.
        JsonConvert.PopulateObject("{\"m_LockTime\": \"2000-01-01T00:00:00\"}", box);
        Wait(0.1f);
        Assert.True(shop.boxes[0].open.gameObject.activeSelf);
        shop.OnBoxClick(1);
        Front<UIBoxOpen>();
        Assert.Equal(0, box.adShowCount);
        Relaunch();
        Assert.True(User.shop.GetBox(1).GetTimeLeft() > TimeSpan.FromMinutes(239));
        Assert.True(User.shop.GetBox(1).IsLeftAd());
        Assert.True(User.inventory.IsCanEquip(2));
    }

    [Fact]
    public void ASkippedAdOpensNothingAndTheCheckBoxClosesWhenTheLockRunsOut()
    {
        UIShop shop = OpenShop();
        ItemBox box = User.shop.GetBox(1);
        // A lock set to now keeps the box locked, so the click goes to the ad offer. A skipped ad
        // shows notice 21, opens nothing and counts no ad.
        box.LockTime = DateTime.Now;
        int before = Pieces(ItemQuality.Normal, ItemQuality.Rare);
        RewardedAd.TestSkip = true;
        shop.OnBoxClick(1);
        Front<UIShopCheckBox>().OnNormalByAdsClick();
        Wait(0.1f);
        Assert.Contains(UtilLocal.Get(21), Screen());
        Assert.Equal(0, box.adShowCount);
        Assert.Equal(before, Pieces(ItemQuality.Normal, ItemQuality.Rare));

        // Moving the lock 240 minutes back ends it while the check box is open, which closes it
        // and leaves the shop in front.
        box.LockTime = DateTime.Now.AddMinutes(-240);
        Wait(0.1f);
        Front<UIShop>();
    }

    [Fact]
    public void PiecesAreDrawnOnlyFromTheBoxQualitiesAndMissingPieces()
    {
        UIShop shop = OpenShop();
        // With items 3, 5, 2 and 7 already held, one free open adds a single piece to item 2,
        // taking it from 4 to 5. It draws no Epic or Legend piece and lists item name 1021 once.
        User.inventory.AddItem(3, 1);
        User.inventory.AddItem(5, 3);
        User.inventory.AddItem(2, 4);
        User.inventory.AddItem(7, 1);
        shop.OnBoxClick(1);
        Assert.Equal(5, User.inventory.GetItem(2).Piece);
        Assert.Equal(0, Pieces(ItemQuality.Epic, ItemQuality.Legend));
        Assert.Equal(UtilLocal.Get(1021) + " x1", Front<UIBoxOpen>().items.text);
    }

    [Fact]
    public void TheGoldBoxIsPaidWithEnoughGoldAndLeadsToTheShopWithTooLittle()
    {
        UIShop shop = OpenShop();
        // 1,500 gold pays the 1,000 price and leaves 500. The box gives 5 pieces of Rare or better
        // and 1 Normal.
        User.info.Gold = 1500;
        Assert.Equal("1,000", shop.boxes[1].goldValue.text);
        shop.OnBoxClick(2);
        UIShopCheckBox check = Front<UIShopCheckBox>();
        Assert.True(check.goldBoxRoot.activeSelf);
        Assert.Equal("1,000", check.goldValue1.text);
        check.OnGoldBoxClick();
        Front<UIBoxOpen>();
        Assert.Equal(500, User.info.Gold);
        Assert.Equal(5, Pieces(ItemQuality.Rare, ItemQuality.Epic, ItemQuality.Legend));
        Assert.Equal(1, Pieces(ItemQuality.Normal));
        Front<UIBoxOpen>().OnCloseClick();

        // With 500 left the purchase is refused. OK on the message replaces the shop with a new
        // one as the only view.
        shop.OnBoxClick(2);
        Front<UIShopCheckBox>().OnGoldBoxClick();
        Assert.Equal(500, User.info.Gold);
        Front<UIMessageBox>().OnOKClick();
        Wait(0.1f);
        Assert.NotSame(shop, Front<UIShop>());
        Assert.Equal(1, UIViewManager.Instance.GetCount());
    }

    [Fact]
    public void FreeGoldOnceItsTimerRanOutThenByAd()
    {
        UIShop shop = OpenShop();
        long gold = User.info.Gold;
        // The first gold click is free, pays 100 to 200, and switches the item to its ad option.
        // Then a skipped ad pays nothing and a watched one pays the same range.
        shop.OnGoldClick(1);
        Assert.InRange(User.info.Gold - gold, 100, 200);
        Wait(0.1f);
        Assert.True(shop.goldItems[0].adsRoot.activeSelf);

        gold = User.info.Gold;
        RewardedAd.TestSkip = true;
        shop.OnGoldClick(1);
        Wait(0.1f);
        Assert.Equal(gold, User.info.Gold);
        RewardedAd.TestSkip = false;
        shop.OnGoldClick(1);
        Wait(0.1f);
        Assert.InRange(User.info.Gold - gold, 100, 200);
    }

    [Fact]
    public void InAppGoldAndRemoveAdsGrantOnlyWhenApproved()
    {
        UIShop shop = OpenShop();
        long gold = User.info.Gold;
        // Before approval, gold packs and remove-ads grant nothing. Then gold_3000 adds 3,000, and
        // gold_10000_noads adds 10,000 more (13,000 in all), owns package 1, and hides the no-ads
        // entry.
        shop.OnGoldClick(2);
        UIShopBuyGold buyGold = Front<UIShopBuyGold>();
        Assert.Equal(("3,000", "gold_3000"), (buyGold.receive.text, buyGold.title.text));
        buyGold.OnOkClick();
        shop.OnGoldClick(3);
        Front<UIShopBuyGold>().OnOkClick();
        shop.OnRemoveAdsClick();
        Wait(0.2f);
        Assert.Equal(gold, User.info.Gold);
        Assert.False(User.history.IsOwnPackage(1));

        UnityPurchasing.TestApprove("gold_3000");
        shop.OnGoldClick(2);
        Front<UIShopBuyGold>().OnOkClick();
        Wait(0.1f);
        Assert.Equal(gold + 3000, User.info.Gold);
        UnityPurchasing.TestApprove("gold_10000_noads");
        shop.OnGoldClick(3);
        Front<UIShopBuyGold>().OnOkClick();
        Wait(0.1f);
        Assert.Equal(gold + 13000, User.info.Gold);
        Assert.True(User.history.IsOwnPackage(1));
        Assert.False(shop.noAdsRoot.activeSelf);
    }

    [Fact]
    public void TheStartPackageGrantsItsItemsOnlyWhenApproved()
    {
        UIShop shop = OpenShop();
        long gold = User.info.Gold;
        int points = User.stagePlay.playPoint;
        // Unapproved, the start package grants nothing. Approved, it adds 5,000 gold, 10 play
        // points and item 2, and package 2 stays owned after a relaunch.
        shop.OnStartPackageClick();
        Front<UIShopPackage>().OnOkClick();
        Wait(0.2f);
        Assert.Equal(gold, User.info.Gold);
        Assert.False(User.history.IsOwnPackage(2));

        UnityPurchasing.TestApprove("start_package");
        shop.OnStartPackageClick();
        Assert.Contains("start_package", Screen());
        Front<UIShopPackage>().OnOkClick();
        Wait(0.2f);
        Assert.Equal(gold + 5000, User.info.Gold);
        Assert.Equal(points + 10, User.stagePlay.playPoint);
        Assert.True(User.inventory.IsCanEquip(2));
        Assert.True(User.history.IsOwnPackage(2));
        Relaunch();
        Assert.True(User.history.IsOwnPackage(2));
    }
}
