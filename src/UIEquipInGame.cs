/*
 * Shows the equipment screen, where four toggles each pick a category and UpdateView rebuilds the
 * item grid for that category from the user's inventory. InitView must run first, because it
 * creates the cell pool and wires the toggle listeners. ShowView fills the stat texts and the
 * first grid only once until RemoveView clears its flag. Owned items whose piece count reaches
 * their table count get clickable cells that open an info or equip message box. A successful equip
 * sets m_ItemChanged, which HideView passes on through OutMessage.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIEquipInGame : UIView
{
    /// <summary>
    /// UpdateView casts these values straight to ItemType, so they must line up with that enum;
    /// InitView wires no toggle to NotOwn.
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
    /// Created in InitView; cells are spawned under ItemParent and all despawned again at the start
    /// of each rebuild.
    /// </summary>
    private PoolContainer m_ItemPool;

    public Text statPower;
    public Text statSpin;
    public Text statUtil;

    public Transform ItemParent;

    public List<Toggle> Toggles;

    /// <summary>
    /// Category shown when the view opens; OnToggleChanged updates it after rebuilding the grid.
    /// </summary>
    Category m_CurCategory = Category.Ball;

    /// <summary>
    /// Reset in ShowView and set when an equip succeeds; HideView reports it.
    /// </summary>
    bool   m_ItemChanged;

    /// <summary>
    /// Guards ShowView's setup so it runs once; RemoveView clears it so the next show repeats the
    /// setup.
    /// </summary>
    bool   m_FirstShowView;

    public override void InitView()
    {
        m_ItemPool = PoolContainer.CreatePool("Inventory", gameObject, m_ItemPrefab, transform, 30);

        // Gives every tab title its unselected style; the listeners below restyle a tab whenever
        // its value changes.
        for (int i = 0; i < Toggles.Count; ++i)
            ChangeFont(Toggles[i], false);

        // Indexes 0 to 3 map to Ball, Glove, Shoes and Lane in that order, so the list needs at
        // least four toggles.
        Toggles[0].onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(value, Category.Ball);
            ChangeFont(Toggles[0], value);
        });
        Toggles[1].onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(value, Category.Glove);
            ChangeFont(Toggles[1], value);
        });
        Toggles[2].onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(value, Category.Shoes);
            ChangeFont(Toggles[2], value);
        });
        Toggles[3].onValueChanged.AddListener(delegate (bool value)
        {
            OnToggleChanged(value, Category.Lane);
            ChangeFont(Toggles[3], value);
        });
    }

    private void ChangeFont(Toggle toggle, bool isOn)
    {
        var text = UtilFind.GetComponentInChildren<Text>(toggle.gameObject, "Title");
        if (isOn)
        {
            text.color = Color.white;
            // A selected title is white and raised 10 units; a deselected one goes back to zero
            // offset with a pale blue tint.
            text.transform.localPosition = Vector3.up * 10f;


        }
        else
        {
            text.transform.localPosition = Vector3.zero;
            text.color = new Color(178f / 255, 204f / 255, 248f / 255);
        }
    }

    public override void ShowView()
    {
        if (!m_FirstShowView)
        {
            m_FirstShowView = true;

            this.gameObject.SetActive(true);
            // Also activates the view manager's top bar.
            SingletonMonoBehaviour<UIViewManager>.Instance.Top.gameObject.SetActive(true);

            m_ItemChanged = false;

            var user = SingletonMonoBehaviour<AppManager>.Instance.User;
            statPower.text = user.inventory.GetPower().ToString();
            statSpin.text = user.inventory.GetSpin().ToString();
            // GetGoldUp is treated as a fraction, so 0.256 becomes FloorToInt(25.6) = 25 and shows
            // as "25 %".
            statUtil.text = Mathf.FloorToInt(user.inventory.GetGoldUp() * 100).ToString() + " %";

            // Sets isNoticeLobby on each item returned by GetOwnCompleteAll.
            var own = user.inventory.GetOwnCompleteAll();
            for (int i = 0; i < own.Count; ++i)
                own[i].isNoticeLobby = true;

            UpdateView(m_CurCategory);
        }
    }

    public override void HideView()
    {
        // OutMessage is written only when an equip happened, and otherwise it is left as it was.
        this.gameObject.SetActive(false);

        //OutMessage
        if (m_ItemChanged)
        {
            var ret = new Dictionary<string, object>();
            ret.Add("change", m_ItemChanged);

            OutMessage = ret;
        }
    }

    public override void RemoveView()
    {
        m_FirstShowView = false;
    }

    void UpdateView(Category category)
    {
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;

        // Returns every cell currently under ItemParent to the pool, so rebuilds do not pile up
        // cells.
        var spawnObject = ItemParent.GetComponentsInChildren<IPoolObject>();
        for (int i = 0; i < spawnObject.Length; ++i)
            m_ItemPool.Despawn(spawnObject[i]);

        //add owned
        var ownUseCategory = user.inventory.GetOwnItem((ItemType)category);
        for (int i = 0; i < ownUseCategory.Count; ++i)
        {
            // Skips items with no table data and items with fewer pieces than the table requires,
            // so an item with 3 of 5 pieces gets no cell.
            if (ownUseCategory[i].ItemTable == null)
                continue;

            if (ownUseCategory[i].Piece < ownUseCategory[i].ItemTable.Piece)
                continue;

            var item = m_ItemPool.Spawn();
            item.transform.localScale = Vector3.one;
            bool isEquip = user.inventory.IsEquip(ownUseCategory[i].Id);

            item.transform.SetParent(ItemParent);
            SetOwnItem(item.GetComponent<UIItem>(), ownUseCategory[i], isEquip);
        }

        //add empty
        int COUNT_MAX = 16;
        // Counts the children again because the owned cells just spawned count toward the 16.
        spawnObject = ItemParent.GetComponentsInChildren<IPoolObject>();
        if (spawnObject.Length < COUNT_MAX)
        {
            int count = COUNT_MAX - spawnObject.Length;
            for (int i = 0; i < count; ++i)
            {
                var item = m_ItemPool.Spawn();
                item.transform.SetParent(ItemParent);

                var scroll = item.GetComponent<UIItem>();
                if (scroll != null)
                {
                    scroll.ShowRoot.gameObject.SetActive(false);
                    scroll.EmptyRoot.gameObject.SetActive(true);
                }

                var button = item.GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = false;
                    // Drops any click handler a pooled cell kept from earlier use as an owned
                    // item.
                    button.onClick.RemoveAllListeners();
                }
            }
        }
    }

    public void OnToggleChanged(bool state, Category category)
    {
        // Only the toggle that turns on triggers a rebuild; the one turning off in the same change
        // is ignored.
        if (state)
        {
            UpdateView(category);
            m_CurCategory = category;
        }
    }

    private void SetOwnItem(UIItem scroll, Item item, bool isEquip)
    {
        scroll.EmptyRoot.gameObject.SetActive(false);
        scroll.ShowRoot.gameObject.SetActive(true);
        scroll.CompleteRoot.SetActive(false);
        scroll.New.SetActive(false);

        scroll.Icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(item.ItemTable.IconName);
        scroll.Name.text = UtilLocal.Get(item.ItemTable.ItemName);
        scroll.SetQualtity(item.ItemTable.Quality);

        // Equal counts mean complete, so progress is hidden and New shows until a click sets
        // isNoticeEquip. UpdateView drops lower counts, so the other branch only sees higher
        // counts, which show progress as "pieces/required".
        if (item.Piece == item.ItemTable.Piece)
        {
            scroll.CompleteRoot.SetActive(false);
            if (!item.isNoticeEquip)
                scroll.New.gameObject.SetActive(true);
            else
                scroll.New.gameObject.SetActive(false);
        }
        else
        {
            scroll.CompleteRoot.SetActive(true);
            scroll.SetCompleteAmount(item.ItemTable.Quality, item.Piece, item.ItemTable.Piece);
            scroll.CompleteCount.text = item.Piece.ToString() + "/" + item.ItemTable.Piece.ToString();
        }

        if (isEquip)
        {
            scroll.Equip.SetActive(true);
            scroll.CanEquip.SetActive(false);
        }
        else
        {
            scroll.Equip.SetActive(false);
            // CanEquip shows only for a complete item that is not equipped.
            if (item.Piece == item.ItemTable.Piece)
                scroll.CanEquip.SetActive(true);
            else
                scroll.CanEquip.SetActive(false);
        }

        var button = scroll.GetComponent<Button>();
        button.interactable = true;

        // Clears the handlers first because pooled cells are reused, so one click fires one
        // handler.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate ()
        {
            OnOwnItemClick(item.Id);
        });
    }

    private void OnOwnItemClick(int id)
    {
        var user = SingletonMonoBehaviour<AppManager>.Instance.User;
        var item = user.inventory.GetItem(id);
        if (item != null)
        {
            // Marking the item noticed hides its New mark on the next rebuild.
            if (item.Piece == item.ItemTable.Piece)
                item.isNoticeEquip = true;

            // An equipped item opens an info box with an empty cancel action, an equippable one
            // opens a confirm box, and anything else does nothing.
            if (user.inventory.IsEquip(id))
            {
                Action cancel = delegate ()
                {
                };

                var messageBox = (UIMessageBoxEquip03)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip03));
                if (messageBox != null)
                    messageBox.Create(item, cancel);
            }
            else if (user.inventory.IsCanEquip(id))
            {
                Action equip = delegate ()
                {
                    // On success, flags the change, rebuilds the current category so the Equip
                    // marks move, saves local data and plays the equip sound; on failure nothing
                    // changes.
                    var result = user.inventory.EquipItem(id);
                    if (result)
                    {
                        m_ItemChanged = true;
                        UpdateView(m_CurCategory);

                        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_equip");
                    }
                };
                Action cancel = delegate ()
                {
                };

                var messageBox = (UIMessageBoxEquip01)SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMessageBoxEquip01));
                if (messageBox != null)
                    messageBox.Create(UtilLocal.Get(152), item, equip, cancel);
            }
        }
    }

    public void OnCancelClick()
    {
        // Closing goes through the view manager, which handles the hide and remove calls.
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
}
