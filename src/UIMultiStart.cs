using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Match-making screen of a 1:1 match: the table while an opponent is searched, then the opponent.
/// The table's fee is taken when the match is made, and RetCallback reports it after a short pause,
/// when this screen closes.
/// </summary>
public class UIMultiStart : UIView
{
    public Text groundName;
    public Text fee;
    public Image icon;
    public Text meName;
    public Text opponetName;
    public Image opponetImage;
    public GameObject matching;

    public Action<Dictionary<string, object>> RetCallback;

    private MultiTable m_MultiTable;

    //-----------------------------------------------------------------------
    public void MatchingStart(MultiTable multiTable)
    {
        m_MultiTable = multiTable;
        groundName.text = UtilLocal.Get(multiTable.groundName);
        fee.text = multiTable.fee.GetComma();
        icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(multiTable.iconName);
        meName.text = SingletonMonoBehaviour<AppManager>.Instance.User.info.UserName;
        opponetName.text = "";
        matching.SetActive(true);
    }

    /// <summary>
    /// The fee is taken and saved at once, so leaving the match later does not return it.
    /// </summary>
    public void MatchEnd(UserInfo opponet)
    {
        matching.SetActive(false);
        opponetName.text = opponet.UserName;
        SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(opponetImage, opponet.Image);

        User user = SingletonMonoBehaviour<AppManager>.Instance.User;
        user.info.Gold -= m_MultiTable.fee;
        SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
        SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetGold(user.info.Gold);

        StartCoroutine(CoMatchEnd());
    }

    /// <summary>
    /// The callback is read after the pause, so a caller may set it right after MatchEnd.
    /// </summary>
    private IEnumerator CoMatchEnd()
    {
        yield return new WaitForSeconds(2f);

        Action<Dictionary<string, object>> callback = RetCallback;
        RetCallback = null;
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
        if (callback != null)
        {
            callback(new Dictionary<string, object> { { "fee", m_MultiTable.fee } });
        }
    }
}
