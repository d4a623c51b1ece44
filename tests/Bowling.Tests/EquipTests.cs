/*
 * Drives the equipment screens through their buttons and message boxes, then checks both what they
 * show and what the inventory keeps. Slot finds the one visible item cell whose name is a given
 * localized string, and Click invokes that cell's Button. After each step the test asserts which
 * view is in front. One test starts from the lobby's Equip tab and the other from the item change
 * offered during a two-player match.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EquipTests : Game
{
    /// <summary>
    /// Single fails the test when no visible cell, or more than one, shows that name.
    /// </summary>
    static UIItem Slot(Transform parent, int itemName) => parent.GetComponentsInChildren<UIItem>()
        .Single(x => x.ShowRoot.activeSelf && x.Name.text == UtilLocal.Get(itemName));

    static void Click(UIItem slot) => slot.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void EquipACompleteItemOfferTheShopForAnIncompleteOneAndShowAnEquippedOne()
    {
        LaunchToLobby();
        // These pieces make the ball in the 1021 cell equippable and leave the glove in the 1023
        // cell at 3 of 10; the relaunch check reads that ball back as item 2.
        User.inventory.AddItem(2, 5);
        User.inventory.AddItem(4, 3);
        UIViewManager.Instance.Bottom.SetCategory(UIBottom.Category.Equip);
        UIEquip equip = Front<UIEquip>();
        // Power is 1 with the starting ball and 3 after the new one is equipped.
        Assert.Equal("1", equip.statPower.text);

        UIItem ball = Slot(equip.ItemParent, 1021);
        Assert.True(ball.CanEquip.activeSelf);
        Click(ball);
        Front<UIMessageBoxEquip01>().OnOKClick();
        Assert.Equal("3", equip.statPower.text);
        Assert.True(Slot(equip.ItemParent, 1021).Equip.activeSelf);
        // Equipping the new ball takes the Equipped mark off the 1020 cell.
        Assert.False(Slot(equip.ItemParent, 1020).Equip.activeSelf);

        // Clicking the ball that is already equipped opens another box, Equip03, and OK on it
        // leaves UIEquip in front.
        Click(Slot(equip.ItemParent, 1021));
        Front<UIMessageBoxEquip03>().OnOKClick();
        Front<UIEquip>();

        equip.Toggles[3].isOn = true;
        // With toggle 3 on, the ball's name is no longer among the visible texts; toggle 1 brings
        // the glove back into the list.
        Assert.DoesNotContain(UtilLocal.Get(1021), Screen());
        equip.Toggles[1].isOn = true;
        UIItem glove = Slot(equip.ItemParent, 1023);
        Assert.Equal("3/10", glove.CompleteCount.text);
        // An incomplete item shows its piece count in the Equip02 box, and OK on that box leads to
        // the shop once a frame has run.
        Click(glove);
        Assert.Equal("3/10", Front<UIMessageBoxEquip02>().count.text);
        Front<UIMessageBoxEquip02>().OnOKClick();
        Wait(0.1f);
        Front<UIShop>();

        Relaunch();
        Assert.Equal(2, User.inventory.GetSlot(ItemType.Ball).ItemId);
        // After a relaunch on the same save folder the ball slot still holds item 2, and the glove
        // slot's -1 shows nothing was equipped there.
        Assert.Equal(-1, User.inventory.GetSlot(ItemType.Glove).ItemId);
    }

    [Fact]
    public void TheItemChangeDuringAMatchEquipsAndReportsTheChange()
    {
        LaunchToLobby();
        User.inventory.AddItem(2, 5);
        Front<UILobby>().OnTwoPlayerClick();
        UIMultiPlay play = null;
        // The match offers the item change only after a delay. The loop polls every half second,
        // up to 20 times (10 s), and the next assertion fails if the button never appeared.
        for (int i = 0; i < 20 && (play == null || !play.itemChange.activeSelf); i++)
        {
            Wait(0.5f);
            play = UnityEngine.Object.FindObjectOfType<UIMultiPlay>();
        }
        Assert.True(play.itemChange.activeSelf);

        play.OnItemChangeClick();
        UIEquipInGame equip = Front<UIEquipInGame>();
        Click(Slot(equip.ItemParent, 1021));
        Front<UIMessageBoxEquip01>().OnOKClick();
        Assert.True(Slot(equip.ItemParent, 1021).Equip.activeSelf);
        equip.OnCancelClick();
        // Cancel returns to the same UIMultiPlay instance.
        Wait(0.1f);

        Assert.Same(play, FrontView);
        Assert.Equal(2, User.inventory.GetSlot(ItemType.Ball).ItemId);
        // The ball now active in the scene is a Ball_02 object, so the equip swapped the ball in
        // play and did not only change the saved slot.
        BallController ballNow = UnityEngine.Object.FindObjectsOfType<BallController>().Single(x => x.gameObject.activeInHierarchy);
        Assert.StartsWith("Ball_02", ballNow.name);
    }
}
