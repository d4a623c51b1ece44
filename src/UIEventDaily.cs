/*
 * Shows the daily reward list: one row per reward day from user.eventDaily's table, up to the
 * number of row widgets. SetItem draws each row. A day that IsAvailableReceive reports as
 * claimable is granted at once through ReceiveItem, which adds the reward, calls eventDaily.Reset,
 * saves, and starts CoReceive to animate the check mark.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIEventDaily : UIView
{
	public List<UIEventDailyItem> items;

	public override void ShowView()
	{
		this.gameObject.SetActive(true);
		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		var eventDaily = user.eventDaily;
		var tables = eventDaily.GetTable();
		for (int i = 0; i < tables.Count; i++)
		{
			// Days beyond the available row widgets are not shown.
			if (i >= items.Count)
			{
				break;
			}
			var item = items[i];
			// Days are 1-based: with ReceiveCount 3, rows 0–2 (days 1–3) show as received.
			if (i + 1 <= eventDaily.ReceiveCount)
			{
				SetItem(item, i, tables[i], true, eventDaily.IsAvailableReceive(i + 1));
			}
			else
			{
				SetItem(item, i, tables[i], false, eventDaily.IsAvailableReceive(i + 1));
			}
		}
	}

	public override void HideView()
	{
		this.gameObject.SetActive(false);
	}

	private void SetItem(UIEventDailyItem dailyItem, int index, EventDailyTable.Day day, bool alreadyReceived, bool canReceive)
	{
		if (day.RewardType == ItemType.Item)
		{
			ItemTable table = SingletonMonoBehaviour<TableManager>.Instance.GetItem(day.Link_Id);
			// The day label appends the 1-based day number to localized text 78.
			dailyItem.day.text = UtilLocal.Get(78) + (index + 1);
			dailyItem.itemIcon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(table.IconName);
			dailyItem.desc.text = UtilLocal.Get(table.ItemName);
			dailyItem.count.text = "x " + day.Count;
			dailyItem.itemIcon.gameObject.SetActive(true);
			dailyItem.goldIcon.gameObject.SetActive(false);
		}
		else if (day.RewardType == ItemType.Gold)
		{
			dailyItem.day.text = UtilLocal.Get(78) + (index + 1);
			dailyItem.desc.text = UtilLocal.Get(6);
			dailyItem.count.text = UtilString.GetComma(day.Count);
			dailyItem.itemIcon.gameObject.SetActive(false);
			dailyItem.goldIcon.gameObject.SetActive(true);
		}
		dailyItem.check.SetActive(alreadyReceived);
		dailyItem.received.SetActive(alreadyReceived);

		// A claimable day is granted while the view is being shown, without a click. The button
		// ends up disabled in both branches.
		if (canReceive == true)
		{
			ReceiveItem(dailyItem, day);
			dailyItem.button.interactable = false;
		}
		else
		{
			dailyItem.button.interactable = false;
		}
	}

	public void OnCancelClick()
	{
		SingletonMonoBehaviour<UIViewManager>.Instance.RemoveView(this);
	}

	public void ReceiveItem(UIEventDailyItem item, EventDailyTable.Day day)
	{
		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		if (day.RewardType == ItemType.Item)
		{
			var itemTable = SingletonMonoBehaviour<TableManager>.Instance.GetItem(day.Link_Id);
			// Link_Id must name an item known to TableManager, because the returned table's Id is
			// read directly.
			user.inventory.AddItem(itemTable.Id, day.Count);
		}
		else if (day.RewardType == ItemType.Gold)
		{
			user.info.Gold += day.Count;
		}
		// Saves after both the reward and Reset, so they are written together before the animation
		// starts.
		user.eventDaily.Reset();
		SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData();
		StartCoroutine(CoReceive(item, day));
	}

	/// <summary>
	/// Runs on this view, so Unity stops it if the view's GameObject is deactivated early. After 1
	/// s the check mark shrinks from 3× to 1× scale over 1 s. Half a second into that, the top bar
	/// is refreshed so a gold reward shows up in the displayed balance.
	/// </summary>
	public IEnumerator CoReceive(UIEventDailyItem item, EventDailyTable.Day day)
	{
		yield return new WaitForSeconds(1f);
		item.check.SetActive(true);
		item.button.interactable = false;
		item.check.transform.localScale = Vector3.one * 3;
		item.check.transform.DOScale(1f, 1f).SetEase(Ease.InOutBack);
		yield return new WaitForSeconds(0.5f);
		if (day.RewardType == ItemType.Gold)
		{
			var user = SingletonMonoBehaviour<AppManager>.Instance.User;
			SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(user, true);
		}
		yield return null;
	}
}
