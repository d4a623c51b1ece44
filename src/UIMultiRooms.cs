/*
 * Lists the multiplayer tables as scroll cells and starts a match on the one selected. InitView
 * builds one cell per table. Each ShowView restarts a coroutine that waits for the intro animation
 * to reach its hold state and then scrolls to the highest table the user can enter. OnItemSelected
 * checks the network, then the level, then the gold, before starting the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class UIMultiRooms : UIView
{
	[SerializeField]
	private UIMultiRoomScrollView m_ScrollView;
	[SerializeField]
	private ScrollPositionController m_ScrollPositionController;
	public Animator inAnim;

	/// <summary>
	/// The same list is handed to the scroll view and indexed by OnItemSelected.
	/// </summary>
	private List<UIMultiRoomCellData> m_CellDatas = new List<UIMultiRoomCellData>();
	
	public override void InitView()
	{
		List<MultiTable> tables = SingletonMonoBehaviour<TableManager>.Instance.GetMulties();
		for (int i = 0; i < tables.Count; ++i)
		{
			UIMultiRoomCellData cellData = new UIMultiRoomCellData();
			cellData.MultiTable = tables[i];
			m_CellDatas.Add(cellData);
		}

		m_ScrollView.UpdateData(m_CellDatas);
	
	}

	public override void ShowView()
	{
		gameObject.SetActive(true);

		// Stopping first leaves only one pending scroll when the view is shown again before the
		// animation settles.
		StopAllCoroutines();
		StartCoroutine(CoUpdateScroll());
	}

	private IEnumerator CoUpdateScroll()
	{
		yield return new WaitUntil(() => { return inAnim.GetCurrentAnimatorStateInfo(0).IsName("hold"); });

		User user = SingletonMonoBehaviour<AppManager>.Instance.User;
		int startIndex = 0;
		for (int i = 0; i < m_CellDatas.Count; i++)
		{
			// The last cell the user can both afford and has unlocked is chosen, falling back to
			// 0. For example, fees 100, 500 and 1000 with 600 gold and all levels met give index
			// 1.
			if (user.info.Gold >= m_CellDatas[i].MultiTable.fee && user.info.Level >= m_CellDatas[i].MultiTable.limitLv)
			{
				startIndex = i;
			}
		}
		m_ScrollPositionController.ScrollTo(startIndex, 0.5f, false);

		yield return null;
	}

	public override void HideView()
	{
		gameObject.SetActive(false);
	}

	public void OnItemSelected(int index)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowTextNotice(UtilLocal.Get(220));
			return;
		}

		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		var multi = m_CellDatas[index];
		// The level lock is checked before gold, so a locked table shows the level notice even
		// when the user could pay.
		if (user.info.Level < multi.MultiTable.limitLv)
		{
			Action action = () =>
			{
			};
			SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(296), action);
		}
		else if (user.info.Gold >= multi.MultiTable.fee)
		{
			SingletonMonoBehaviour<AppManager>.Instance.GameStart(GameType.MultiPin10, multi.MultiTable.id);
		}
		else
		{
			Action OKAction = () =>
			{
				SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
				SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
			};

			Action CancelAction = () =>
			{

			};
			SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(OKAction, CancelAction);
		}


	}

	public void OnCloseClick()
	{
		SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
	}
}
