using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Room list of the 1:1 match: one cell per table with its ground name and fee. A cell's button
/// selects its index in the UIMultiRooms above this list.
/// </summary>
public class UIMultiRoomScrollView : MonoBehaviour
{
    //-----------------------------------------------------------------------
    public void UpdateData(List<UIMultiRoomCellData> data)
    {
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        GameObject prefab = SingletonMonoBehaviour<ResourceManager>.Instance.LoadPrefab("UI/UIMultiRoomCell");
        for (int i = 0; i < data.Count; ++i)
        {
            int index = i;
            MultiTable table = data[i].MultiTable;
            GameObject cell = Instantiate(prefab, transform);
            cell.GetComponentInChildren<Text>().text = UtilLocal.Get(table.groundName) + "\n" + table.fee.GetComma();
            cell.GetComponentInChildren<Button>().onClick.AddListener(() => GetComponentInParent<UIMultiRooms>().OnItemSelected(index));
        }
    }
}
