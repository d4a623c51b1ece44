/*
 * Shows the equipment screen: a tabbed grid of pooled item slots, with one tab per equipment type
 * plus a tab for items not yet owned, along with the player's summed stats. InitView builds the
 * pool and wires each toggle to OnToggleChanged. That method rebuilds the grid through UpdateView
 * and keeps the tab in m_CurCategory, so ShowView and later equips rebuild the same tab.
 * UpdateView returns the current slots to the pool, spawns one slot per item (filled by SetOwnItem
 * or SetNotOwnItem), and pads the grid with disabled empty slots. Clicking a slot opens a popup
 * whose actions may equip the item (then rebuild and save) or switch the bottom bar to the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEquip : UIView
{
    /// <summary>
    /// Values 1–4 are cast by number to ItemType in UpdateView, so each must keep the same number
    /// as the matching ItemType member. NotOwn is never cast; it selects the unowned list instead.
    /// </summary>
    public enum Category
    {
        Ball = 1,
        Glove = 2,
        Shoes = 3,
        Lane = 4,
        NotOwn = 5,
    }
    [SerializeField]
    public GameObject m_ItemPrefab;
    /// <summary>
    /// Created in InitView. Every grid slot, empty padding included, is spawned from and returned
    /// to this pool.
    /// </summary>
    private PoolContainer m_ItemPool;

    public Text statPower;
    public Text statSpin;
    public Text statUtil;

    public Transform ItemParent;

    public List<Toggle> Toggles;

    /// <summary>
    /// The last tab switched on. It persists across hide and show, and starts on Ball.
    /// </summary>
    private Category m_CurCategory = Category.Ball;

    public override void InitView()
    {
        // Must run before any UpdateView, which spawns and despawns through this pool.
        m_ItemPool = PoolContainer.CreatePool("Inventory", gameObject, m_ItemPrefab, this.transform, 30);

        // Each tab title starts in its plain look; a toggle's title changes again when its value
        // changes.
        for (int i = 0; i < Toggles.Count; i++)
        {
            ChangeFont(Toggles[i], false);
        }
        // 0: 볼, 1: 글로브, 2: 운동화, 3: 레인, 4: 미획득
        Toggles[0].onValueChanged.AddListener((bool value) =>
        {
            // The toggles are used by position, so the list needs at least five entries in the
            // order of the comment above. A listener fires when its toggle turns off as well as
            // on. OnToggleChanged ignores the off event, but ChangeFont runs for both, so the old
            // tab's title goes back to plain.
            OnToggleChanged(value, Category.Ball);
            ChangeFont(Toggles[0], value);
        });
        Toggles[1].onValueChanged.AddListener((bool value) =>
        {
            OnToggleChanged(value, Category.Glove);
            ChangeFont(Toggles[1], value);
        });
        Toggles[2].onValueChanged.AddListener((bool value) =>
        {
            OnToggleChanged(value, Category.Shoes);
            ChangeFont(Toggles[2], value);
        });
        Toggles[3].onValueChanged.AddListener((bool value) =>
        {
            OnToggleChanged(value, Category.Lane);
            ChangeFont(Toggles[3], value);
        });
        Toggles[4].onValueChanged.AddListener((bool value) =>
        {
            OnToggleChanged(value, Category.NotOwn);
            ChangeFont(Toggles[4], value);
        });
    }

    private void ChangeFont(Toggle toggle, bool isOn)
    {
        // Finds the child Text named Title. A selected title turns white and moves up 10 units. An
        // unselected one returns to the origin in a pale blue, with each 0–255 channel divided by
        // 255 (178/255 ≈ 0.70).
        var text = UtilFind.GetComponentInChildren<Text>(toggle.gameObject, "Title");
        if (isOn)
        {
            text.color = Color.white;
            text.transform.localPosition = Vector3.up * 10;
        }
        else
        {
            text.transform.localPosition = Vector3.zero;
            text.color = new Color(178f / 255f, 204f / 255f, 248f / 255f, 1f);
        }
    }

    public override void ShowView()
    {
        gameObject.SetActive(true);
        // Also turns on the shared top bar, which HideView does not turn off.
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(true);

        // 스탯 셋팅
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;
        statPower.text = user.inventory.GetPower().ToString();
        statSpin.text = user.inventory.GetSpin().ToString();
        // GetGoldUp is treated as a fraction: 0.157 × 100 = 15.7, floored to 15, shows as "15 %".
        statUtil.text = Mathf.FloorToInt(user.inventory.GetGoldUp() * 100).ToString() + " %";

        // Each completed owned item is flagged isNoticeLobby every time the view opens;
        // SaveLocalData below writes the flags along with the rest of the user data.
        var items = user.inventory.GetOwnCompleteAll();
        for (int i = 0; i < items.Count; i++)
        {
            items[i].isNoticeLobby = true;
        }
        // Rebuilds the tab chosen last rather than resetting to the first tab.
        UpdateView(m_CurCategory);
        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    private void UpdateView(Category category)
    {
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;

        // Returns the pooled slots found under ItemParent before refilling, so slots from the
        // previous tab don't stay in the grid.
        var objs = ItemParent.GetComponentsInChildren<IPoolObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            m_ItemPool.Despawn(objs[i]);
        }

        // Minimum number of slots shown. The grid is padded up to this count but never trimmed
        // down to it.
        const int one_page_slot_count = 16;

        if (category == Category.NotOwn)
        {
            // Unowned entries are item tables, not owned items. Null entries are skipped without
            // leaving a slot.
            var items = user.inventory.GetItemsUnOwn(ItemType.Ball, ItemType.Glove, ItemType.Shoes, ItemType.Lane);
            // 미획득
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == null)
                    continue;

                var go = m_ItemPool.Spawn();
                go.transform.SetParent(ItemParent);
                SetNotOwnItem(go.GetComponent<UIItem>(), items[i]);
            }
        }
        else
        {
            // Entries with no ItemTable are skipped, because SetOwnItem reads the table for the
            // icon, name and piece count.
            var items = user.inventory.GetOwnItem((ItemType)category);
            // 획득
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ItemTable == null)
                    continue;

                var go = m_ItemPool.Spawn();
                go.transform.localScale = Vector3.one;
                // Equip state is read per item, so the badge set in SetOwnItem matches the
                // inventory at rebuild time.
                var isEquip = user.inventory.IsEquip(items[i].Id);
                go.transform.SetParent(ItemParent);
                SetOwnItem(go.GetComponent<UIItem>(), items[i], isEquip);
            }
        }

        // Counted again after spawning, so the padding relies on new slots being children of
        // ItemParent. With 5 items, gap = 16 − 5 = 11 empty slots; with 20 items, nothing is
        // added.
        objs = ItemParent.GetComponentsInChildren<IPoolObject>();
        if (objs.Length < one_page_slot_count)
        {
            int gap = one_page_slot_count - objs.Length;

            for (int i = 0; i < gap; i++)
            {
                var obj = m_ItemPool.Spawn();
                obj.transform.SetParent(ItemParent);
                var ui = obj.GetComponent<UIItem>();
                if (ui != null)
                {
                    // Padding slots show only the empty frame and get a disabled button with no
                    // listeners, since a pooled object may still carry the click handler of an
                    // item it showed earlier.
                    ui.ShowRoot.gameObject.SetActive(false);
                    ui.EmptyRoot.gameObject.SetActive(true);
                }
                var btn = obj.GetComponent<Button>();
                if (btn != null)
                {
                    btn.interactable = false;
                    btn.onClick.RemoveAllListeners();
                }
            }
        }
    }

    // Toggle 클릭 시. 각 카테고리 정보 갱신.
    public void OnToggleChanged(bool state, Category category)
    {
        // Only the toggle switching on rebuilds. The grid is built before the tab is stored.
        if (state)
        {
            UpdateView(category);
            m_CurCategory = category;
        }
    }

    // 획득 Item
    private void SetOwnItem(UIItem scroll, Item item, bool isEquip)
    {
        scroll.EmptyRoot.gameObject.SetActive(false);
        scroll.ShowRoot.gameObject.SetActive(true);

        scroll.CompleteRoot.SetActive(false);
        scroll.New.SetActive(false);

        scroll.Icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemTable.IconName);
        scroll.Name.text = UtilLocal.Get(item.ItemTable.ItemName);
        scroll.SetQualtity(item.ItemTable.Quality);

        // An item counts as complete when its collected pieces equal the table's required count.
        // Its New badge stays until a click sets isNoticeEquip.
        if (item.Piece == item.ItemTable.Piece)
        {
            // 모집 획득
            scroll.CompleteRoot.gameObject.SetActive(false);
            if (item.isNoticeEquip == false)
            {
                scroll.New.gameObject.SetActive(true);
            }
            else
            {
                scroll.New.gameObject.SetActive(false);
            }
        }
        else
        {
            // 모집 미획득
            scroll.CompleteRoot.gameObject.SetActive(true);

            // Incomplete items show their progress; for example, 3 of 10 pieces reads "3/10".
            scroll.SetCompleteAmount(item.ItemTable.Quality, item.Piece, item.ItemTable.Piece);
            scroll.CompleteCount.text = item.Piece.ToString() + "/" + item.ItemTable.Piece.ToString();
        }

        // An equipped item shows the Equip badge. Otherwise CanEquip appears only for a complete
        // item.
        if (isEquip == true)
        {
            // 장착 완료
            scroll.Equip.SetActive(true);
            scroll.CanEquip.SetActive(false);
        }
        else
        {
            scroll.Equip.SetActive(false);
            if (item.Piece == item.ItemTable.Piece)
            {
                scroll.CanEquip.SetActive(true);
            }
            else
            {
                scroll.CanEquip.SetActive(false);
            }
        }

        var btn = scroll.GetComponent<Button>();
        btn.interactable = true;
        // Listeners are cleared before adding because the slot may still hold the handler of the
        // item it showed last. The lambda captures this item's Id for the click.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnOwnItemClick(item.Id);
        });
    }

    // 미획득 Item
    private void SetNotOwnItem(UIItem scroll, ItemTable itemTable)
    {
        // Same layout as an owned slot, but progress, equip and New badges are all hidden because
        // nothing has been collected.
        scroll.EmptyRoot.gameObject.SetActive(false);
        scroll.ShowRoot.gameObject.SetActive(true);

        scroll.CompleteRoot.SetActive(false);
        scroll.New.SetActive(false);

        scroll.Icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(itemTable.IconName);
        scroll.Name.text = UtilLocal.Get(itemTable.ItemName);
        scroll.SetQualtity(itemTable.Quality);

        // 미획득
        scroll.CompleteRoot.gameObject.SetActive(false);

        scroll.Equip.gameObject.SetActive(false);
        scroll.CanEquip.gameObject.SetActive(false);

        var btn = scroll.GetComponent<Button>();
        btn.interactable = true;
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnNotOwnItemClick(itemTable.Id);
        });
    }

    // 장비 미획득
    private void OnNotOwnItemClick(int id)
    {
        // 상점으로 바로 이동 제도 주의
        var itemTable = SingletonMonoBehaviour<TableManager>.Instance.GetItem(id);
        // Nothing opens if the table Id is not found. The popup gets a shop action that switches
        // the bottom bar to the shop tab, and an empty cancel action.
        if (itemTable != null)
        {
            System.Action moveShop = () =>
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
            };
            System.Action cancel = () =>
            {
            };
            var popup_item_info = (UIMessageBoxEquip02)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip02));
            if (popup_item_info != null)
            {
                popup_item_info.CreateNotOwn(UtilLocal.Get(250), itemTable, moveShop, cancel);
            }
        }
    }

    private void OnOwnItemClick(int id)
    {
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;

        // 보유 장비 탭
        var item = user.inventory.GetItem(id);
        // An Id missing from the inventory does nothing.
        if (item != null)
        {
            // 조각 획득한 
            if (item.Piece == item.ItemTable.Piece)
            {
                // Clicking a complete item hides its New badge from the next rebuild on. This
                // handler saves only after a successful equip.
                item.isNoticeEquip = true;
            }

            // Three cases, checked in order: an equipped item opens an info popup; an equippable
            // one asks to confirm equipping; anything else offers the shop.
            if (user.inventory.IsEquip(id) == true)
            {
                // 장착하고 있는 경우
                System.Action nothing = () =>
                {
                };
                var popup_item_info = (UIMessageBoxEquip03)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip03));
                if (popup_item_info != null)
                {
                    popup_item_info.Create(item, nothing);
                }
            }
            else if (user.inventory.IsCanEquip(id))
            {
                // 장착할 수 있는 경우
                System.Action equip = () =>
                {
                    // Only a successful equip rebuilds the current tab to move the badges, saves,
                    // and plays the equip sound.
                    bool equipped = user.inventory.EquipItem(id);
                    if (equipped == true)
                    {
                        UpdateView(m_CurCategory);
                        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_equip", 1f);
                    }
                };
                // 장착안함
                System.Action nothing = () =>
                {
                };
                var popup_item_info = (UIMessageBoxEquip01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip01));
                if (popup_item_info != null)
                {
                    popup_item_info.Create(UtilLocal.Get(152), item, equip, nothing);
                }
            }
            else
            {
                // 조각이 모잘라 장착 불가
                // 구매 이동 여부
                System.Action moveShop = () =>
                {
                    SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
                };
                System.Action cancel = () =>
                {
                };
                // Same popup type as for unowned items, but filled through Create with the owned
                // item instead of CreateNotOwn.
                var popup_item_info = (UIMessageBoxEquip02)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip02));
                if (popup_item_info != null)
                {
                    popup_item_info.Create(UtilLocal.Get(248), item, moveShop, cancel);
                }
            }
        }
    }
}
