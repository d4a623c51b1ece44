/*
 * Confirm view for an in-app gold product. ShowView reads gold_id from the incoming message.
 * Create then stores the ok and cancel actions and fills the texts and icon from that product's
 * table row. Each button runs its stored action at most once and removes the view. Create must
 * follow ShowView, or m_Id is still -1 when the row is looked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopBuyGold : UIView
{
    System.Action OnOk;
    System.Action OnCancel;

    int m_Id = -1;
    //############################
    // Inspector Connect variable
    //############################
    public Image icon;
    public Text title;
    public Text receive;
    public Text price;

    public override void ShowView()
    {
        gameObject.SetActive(true);
        if (InMessage.ContainsKey("gold_id"))
        {
            m_Id = (int)InMessage["gold_id"];
        }
    }

    public override void HideView()
    {
        gameObject.SetActive(false);
    }

    public void Create(System.Action ok, System.Action cancel)
    {
        OnOk = ok;
        OnCancel = cancel;

        GoldProductTable goldProductTable = SingletonMonoBehaviour<TableManager>.Instance.GetGoldProduct(m_Id);
        if(goldProductTable != null)
        {
            title.text = UtilLocal.Get(goldProductTable.goldName);
            receive.text = UtilString.GetComma(goldProductTable.minCount1);
            title.text = SingletonMonoBehaviour<InAppManager>.Instance.GetTitle(goldProductTable.google_Id);
            price.text = SingletonMonoBehaviour<InAppManager>.Instance.GetPrice(goldProductTable.google_Id);

            icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(goldProductTable.iconName);
        }
    }
    //############################
    // Inspector Connect Method
    //############################
    public void OnCancelClick()
    {
        // An action is cleared after it runs, so it cannot fire twice. A null action is skipped,
        // and the view still closes.
        if(OnCancel != null)
        {
            OnCancel();
            OnCancel = null;
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
    public void OnOkClick()
    {
        if(OnOk != null)
        {
            OnOk();
            OnOk = null;
        }
        SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
    }
}
