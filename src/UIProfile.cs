/*
 * Fills a profile screen for AppManager's current user: name, level with an experience bar, avatar
 * and flag, three stat texts, equipment slots and a list of record rows drawn from a pool.
 * InitView must run before ShowView, because SetUser despawns and spawns rows through the pool
 * that InitView creates. ShowView renders the user. While the user is not marked as
 * Facebook-logged-in, it also shows the facebook object and registers OnLoginIn with
 * FacebookManager. A successful login then marks the user, saves local data and re-renders both
 * the top bar and this view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : UIView
{
    [Header("프로필")]
    public Image               UserImage;
    public Image               Flag;
    public Text                UserName;
    public Text                Level;
    public Image               ExpGauage;

    [Header("스탯")]
    public Text                statPower;
    public Text                statSpin;
    public Text                statUtil;

    [Header("기록")]
    public GameObject          RecordItemPrefab;
    public Transform           RecordItemParent;

    /// <summary>
    /// Created in InitView with capacity 10 under this view's transform; AddRecord moves each
    /// spawned row under RecordItemParent.
    /// </summary>
    private PoolContainer m_ItemPool;
    public GameObject facebook;

    [System.Serializable]
    public class EquipSlot
    {
        public Image Bg;
        public Image Icon;
        public Text ItemName;
    }

    /// <summary>
    /// Indexed in step with the inventory's ItemSlots, so it needs at least as many entries as
    /// there are item slots.
    /// </summary>
    public List<EquipSlot> EquipSlots = new List<EquipSlot>();

    public override void InitView()
    {
        m_ItemPool = PoolContainer.CreatePool("Record", gameObject, RecordItemPrefab, transform, 10);
    }

    public override void ShowView()
    {
        gameObject.SetActive(true);

        User user = AppManager.Instance.User;

        SetUser(user);

        // The login callback is registered while logged out and again by each login attempt;
        // OnLoginIn clears it after each result.
        if (user.pluginInfo.isFacebookLogin)
        {
            // 페이스북 로그인 한 상태가 나타남
            facebook.SetActive(false);
        }
        else
        {
            // 로그인 하지 않은 상태
            FacebookManager.Instance.OnLoginIn = OnLoginIn;
            facebook.SetActive(true);
        }
    }
    
    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        UIViewManager.Instance.RemoveView(this);
    }

    public void SetName(string name)
    {
        UserName.text = name;
    }

    public void SetLevel(long level)
    {
        Level.text = "Lv." + level;
    }

    public void SetExp(long curExp, long needExp)
    {
        // A zero requirement leaves the gauge at its previous fill rather than dividing by zero;
        // otherwise, for example, 30 of 120 gives a fill of 0.25.
        if(needExp == 0)
        {
            return;
        }

        ExpGauage.fillAmount = (float)curExp / needExp;
    }

    public void SetUser(User user)
    {
        SetName(user.info.UserName);
        SetLevel(user.info.Level);

        LevelTable levelTable = TableManager.Instance.GetLevel(user.info.Level);
        // Without a level table row for the user's level, the exp gauge keeps whatever fill it
        // had.
        if (levelTable != null)
            SetExp(user.info.Exp, levelTable.NeedExp);

        ResourceManager.Instance.RequestUserImage(UserImage, user.info.Image);
        Flag.sprite = ResourceManager.Instance.GetFlag(user.info.Country);

        statPower.text = user.inventory.GetPower().ToString();
        statSpin.text = user.inventory.GetSpin().ToString();
        // Gold-up is shown as a whole percentage rounded down, e.g. 0.157 becomes 15.7 and then
        // "15 %".
        statUtil.text = Mathf.FloorToInt(user.inventory.GetGoldUp() * 100f).ToString() + " %";
        

        List<ItemInventory.ItemSlot> itemSlots = user.inventory.ItemSlots;

        for (int i = 0; i < itemSlots.Count; i++)
        {
            // A slot counts as equipped only when its id is not -1 and its table row resolved;
            // otherwise the empty background shows and the icon and name are hidden.
            if (itemSlots[i].ItemId != -1 && itemSlots[i].ItemTable != null)
            {
                EquipSlots[i].Bg.enabled = false;
                EquipSlots[i].Icon.gameObject.SetActive(true);
                EquipSlots[i].ItemName.gameObject.SetActive(true);

                EquipSlots[i].Icon.sprite = ResourceManager.Instance.GetSprite(itemSlots[i].ItemTable.IconName);

                EquipSlots[i].ItemName.text = UtilLocal.Get(itemSlots[i].ItemTable.ItemName);
            }
            else
            {
                EquipSlots[i].Bg.enabled = true;
                EquipSlots[i].Icon.gameObject.SetActive(false);
                EquipSlots[i].ItemName.gameObject.SetActive(false);
            }
        }

        History history = user.history;

        // GetComponentsInChildren skips inactive objects by default, so this collects the active
        // record rows, which requires RecordItemParent to sit inside this view. They go back to
        // the pool before six fresh rows are added, so repeated SetUser calls do not stack rows.
        IPoolObject[] poolObjects = GetComponentsInChildren<IPoolObject>();

        for (int i = 0; i < poolObjects.Length; i++)
            m_ItemPool.Despawn(poolObjects[i]);

        History.Multi multi = history.multi;
        History.Stage stage = history.stage;

        AddRecord(UtilLocal.Get(69), multi.rewardTotal.ToString());

        // count is a float, so the division below is floating point, and with no games the rate
        // stays 0. E.g. 3 wins and 1 loss give 0.75, then 75, shown as "75.0%".
        float count = multi.win + multi.lose;
        float rate = 0;
        if (count != 0)
            rate = multi.win / count;

        rate *= 100;

        AddRecord(UtilLocal.Get(70), UtilLocal.Get(75, multi.win + multi.lose, multi.win) + "(" + rate.ToString("N1") + "%)");
        AddRecord(UtilLocal.Get(71), multi.winStreak.ToString());
        // Strike and spare totals add the multi and stage counters together.
        AddRecord(UtilLocal.Get(72), (multi.strikeCount + stage.strikeCount).ToString());
        AddRecord(UtilLocal.Get(73), (multi.spareCount + stage.spareCount).ToString());
        // Shows one less than playStage.
        AddRecord(UtilLocal.Get(74), (user.stagePlay.playStage - 1).ToString());
    }

    private void AddRecord(string desc, string value)
    {
        GameObject go = m_ItemPool.Spawn();
        Text descText = UtilFind.GetComponentInChildren<Text>(go, "Desc");
        Text valueText = UtilFind.GetComponentInChildren<Text>(go, "Value");

        descText.text = desc;
        valueText.text = value;

        // Reparenting after Spawn moves the row from the pool's parent into the visible list.
        go.transform.SetParent(RecordItemParent);
    }

    public void OnFacebookLogin()
    {
        // The callback is set before Login so the result is delivered to this view.
        FacebookManager.Instance.OnLoginIn = OnLoginIn;
        FacebookManager.Instance.Login();
    }

    private void OnLoginIn(bool success)
    {
        // Cleared first so a later login result does not reach this view unless it is registered
        // again; a failed login changes nothing else.
        FacebookManager.Instance.OnLoginIn = null;
        if(success)
        {
            User user = AppManager.Instance.User;
            user.pluginInfo.isFacebookLogin = true;
            // The flag is saved to local data before both displays are refreshed from the same
            // user object.
            AppManager.Instance.SaveLocalData();
            UIViewManager.Instance.Top.SetUser(user);
            SetUser(user);
        }
    }
}
