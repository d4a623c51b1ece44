/*
 * Holds only UI references: one daily event reward cell, and a pair of common and last cell
 * variants.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEventDailyItem : MonoBehaviour
{
    public Text day;
    public Image itemIcon;
    public Image goldIcon;
    public Text desc;
    public Text count;
    public Button button;
    public GameObject check;
    public GameObject received;
}

public class UIEventDailyItemComposite : MonoBehaviour
{
    public UIEventDailyItem common;
    public UIEventDailyItem last;
}
