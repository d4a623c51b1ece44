using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stages opened so far, a button each (copies of the hidden template). A click spends one
/// play point and starts that stage.
/// </summary>
public class UIStageList : UIView
{
    public Button stageTemplate;

    private List<Button> m_Buttons = new List<Button>();

    //-----------------------------------------------------------------------
    public override void InitView()
    {
        stageTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lists stages 1 to the player's stage, at most the table's last one.
    /// </summary>
    public override void ShowView()
    {
        gameObject.SetActive(true);
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        int count = Mathf.Min(user.stagePlay.playStage, SingletonMonoBehaviour<TableManager>.Instance.GetMaxStage());
        for (int id = m_Buttons.Count + 1; id <= count; id++)
        {
            Button button = Instantiate(stageTemplate, stageTemplate.transform.parent);
            button.gameObject.name = "Stage" + id;
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = id.ToString();
            int stageId = id;
            button.onClick.AddListener(() => OnStageClick(stageId));
            m_Buttons.Add(button);
        }
    }

    //-----------------------------------------------------------------------
    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Spends one play point, saved at once as UISingleStageResult does; with none left it says
    /// so and offers the shop.
    /// </summary>
    public void OnStageClick(int id)
    {
        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        if (user.stagePlay.playPoint >= 1)
        {
            user.stagePlay.playPoint -= 1;
            SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();

            SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
            SingletonMonoBehaviour<AppManager>.Instance.GameStart(GameType.Stage, id);
        }
        else
        {
            // The offer to get more leads to the shop.
            System.Action ok = () =>
            {
                SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
            };
            SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(242, UtilLocal.Get(273)), ok, () => { });
        }
    }
}
