/*
 * Settles a finished multiplayer bowling match and plays its result screen. Each Set... entry
 * point stores the table, hides the search button and calls SaveStep. SaveStep picks Win, Lose or
 * Draw, with a forced outcome taking the place of the score comparison, and applies gold,
 * experience, match history and at most one level-up to the user. It then saves local data and
 * starts CoShowStep. CoShowStep fills both panels, reveals the outcome and reports the win count,
 * then reaches EndStep directly or after the level-up reward view, handing m_Win to GameManager.
 * ShowView clears m_Win, so it must run before SaveStep for a win to reach EndStep.
 */
using DG.Tweening;
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMultiResult : UIView
{
	public enum MatchResult
	{
		Win,
		Lose,
		Draw,
	}

	[Serializable]
	public class UIUserInfo
	{
		public Text userName;
		public Image userImage;
		public GameObject win;
		public Text score;
		public GameObject feeEffect;
	}

	public GameObject totalFeeRoot;
	public Text totalFee;
	public GameObject draw;
	public UIUserInfo me;
	public UIUserInfo opponet;
	public GameObject back;
	public GameObject searchOpponet;

	private MultiTable m_MultiTable;
	/// <summary>
	/// Makes the back button start hidden on the first ShowView after creation or after RemoveView;
	/// later shows leave it as EndStep set it.
	/// </summary>
	private bool m_FirstShowView = false;

	public Image icon;
	/// <summary>
	/// Set only in SaveStep's Win branch and read by EndStep.
	/// </summary>
	private bool m_Win = false;

	public override void ShowView()
	{
		me.feeEffect.SetActive(false);
		opponet.feeEffect.SetActive(false);
		gameObject.SetActive(true);

		if (m_FirstShowView == false)
		{
			back.SetActive(false);
			m_FirstShowView = true;
		}
		SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetActive(UITop.Show.Simple);

		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(user);

		m_Win = false;
	}

	public override void HideView()
	{
		gameObject.SetActive(false);
	}

	public override void RemoveView()
	{
		m_FirstShowView = false;
		SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetActive(UITop.Show.Detail);
	}

	public void SetResult(BowlingScore meScore, BowlingScore opponetScore, UserInfo opponetInfo, MultiTable multiTable)
	{
		m_MultiTable = multiTable;
		icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(m_MultiTable.iconName);

		searchOpponet.SetActive(false);
		SaveStep(meScore, opponetScore, opponetInfo, multiTable);
	}
	public void SetResultForceWin(BowlingScore meScore, BowlingScore opponetScore, UserInfo opponetInfo, MultiTable multiTable)
	{
		m_MultiTable = multiTable;
		icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(m_MultiTable.iconName);

		searchOpponet.SetActive(false);
		SaveStep(meScore, opponetScore, opponetInfo, multiTable, true);
	}
	public void SetResultForceLose(BowlingScore meScore, BowlingScore opponetScore, UserInfo opponetInfo, MultiTable multiTable)
	{
		// A forced loss drops the Photon connection before the result is recorded.
		PhotonNetwork.Disconnect();

		m_MultiTable = multiTable;
		icon.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetSprite(m_MultiTable.iconName);

		searchOpponet.SetActive(false);
		SaveStep(meScore, opponetScore, opponetInfo, multiTable, false, true);
	}

	private void SaveStep(BowlingScore meScore, BowlingScore opponetScore, UserInfo opponetInfo, MultiTable multiTable, bool forceWin = false, bool forceLose = false )
	{
		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		var userHistory = user.history;
		bool isLevelUp = false;
		MatchResult result = MatchResult.Draw;

	
		// Forced flags outrank the scores, and forceWin is checked first if both are set.
		if(forceWin)
		{
			result = MatchResult.Win;
		}
		else if(forceLose)
		{
			result = MatchResult.Lose;
		}
		else if (meScore.TotalScore > opponetScore.TotalScore)
		{
			result = MatchResult.Win;
		}
		else if (meScore.TotalScore < opponetScore.TotalScore)
		{
			result = MatchResult.Lose;
		}
		else
		{
			result = MatchResult.Draw;
		}

		//멀티 결과
		if (result == MatchResult.Win)
		{
			// The pot is both players' fees, and a win pays it plus a bonus scaled by the
			// inventory gold multiplier and cast down to long. For example, fee 100 gives reward
			// 200, and a multiplier of 0.15 adds 30, so gold and rewardTotal each grow by 230.
			long reward = multiTable.fee * 2;
			user.info.Gold += reward;

			long earnGold = (long)(reward * user.inventory.GetGoldUp());
			user.info.Gold += earnGold;

			// Win experience scales with the player's own score and rounds up, so a score of 150
			// with rewardExp 0.5 gives 75.
			user.info.Exp += Mathf.CeilToInt( meScore.TotalScore * multiTable.rewardExp );

			userHistory.multi.win++;
			userHistory.multi.winStreak++;
			userHistory.multi.rewardTotal += (reward + earnGold);

			m_Win = true;
		}
		else if (result == MatchResult.Lose)
		{
			// A loss grants the fixed defeatExp, pays no gold and resets the streak.
			user.info.Exp += multiTable.defeatExp;

			userHistory.multi.lose++;
			userHistory.multi.winStreak = 0;
		}
		else
		{
			//무승부
			if( meScore.TotalScore == opponetScore.TotalScore )
			{
				// A draw refunds only the player's own fee.
				user.info.Gold += multiTable.fee;
				userHistory.multi.draw++;
				userHistory.multi.winStreak = 0;
			}
		}

		//평균 점수
		int played = userHistory.multi.win + userHistory.multi.lose + userHistory.multi.draw;
		// played already counts this match, so the old average is weighted by played - 1 games.
		// For example, an average of 120 over 4 earlier games and a 180 now give (120*4+180)/5 =
		// 132.
		userHistory.multi.averageScore = (userHistory.multi.averageScore * (played - 1) + meScore.TotalScore) / played;

		// A null NextLv means there is no table row for the next level, so the current level is
		// treated as the last one.
		LevelTable NowLv = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
		//다음 레벨 테이블 쿼리
		LevelTable NextLv = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level + 1);
		//맥스 레벨이 아닐때
		if (NextLv != null)
		{
			//지금레벨 테이블 쿼리
			NowLv = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);
			// At most one level is gained per match even if Exp covers more than one NeedExp; the
			// surplus stays in Exp.
			if (user.info.Exp >= NowLv.NeedExp)
			{
				user.info.Exp -= NowLv.NeedExp;
				user.info.Level++;
				isLevelUp = true;
			}
		}
		else
		{
			NowLv = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(user.info.Level);

			if( user.info.Exp >= NowLv.NeedExp )
			{
				//더이상 exp를 올릴수없음 ui업데이트를 위해 needExp값을 넘기지 않음
				user.info.Exp = NowLv.NeedExp;
			}
		}

		// Local data is saved before the presentation coroutine starts.
		SingletonMonoBehaviour<AppManager>.Instance.SaveLocalData(null);
		StartCoroutine(CoShowStep(meScore, opponetInfo, opponetScore, multiTable, isLevelUp, result));
	}

	private IEnumerator CoShowStep(BowlingScore meScore, UserInfo opponetInfo, BowlingScore opponetScore, MultiTable multiTable, bool isLevelUp, MatchResult matchResult)
	{
		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		draw.SetActive(false);
		me.win.SetActive(false);
		opponet.win.SetActive(false);

		// The pot is shown as twice the table fee until the outcome is revealed.
		totalFee.text = UtilString.GetComma(multiTable.fee * 2);
		me.userName.text = user.info.UserName;
		me.score.text = meScore.TotalScore.ToString();
		SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(me.userImage, user.info.Image);

		opponet.userName.text = opponetInfo.UserName;
		opponet.score.text = opponetScore.TotalScore.ToString();
		SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(opponet.userImage, opponetInfo.Image);

		// Names and scores stay on screen for three seconds before the outcome is shown.
		yield return new WaitForSeconds(3f);
		if (matchResult == MatchResult.Win)
		{
			// DOKill stops any running tween on the label so the punch (seven loops of 0.15 s)
			// does not stack. In every outcome the pot then counts down from fee*2 to 0 over one
			// second.
			totalFee.transform.DOKill();
			totalFee.transform.DOPunchPosition(Vector3.up * 15, 0.15f, 10).SetLoops(7);
			DOVirtual.Float(m_MultiTable.fee * 2f, 0f, 1f, (value) =>
			{
				totalFee.text = UtilString.GetComma((long)value);
			}).SetEase(Ease.InOutBounce);

			me.win.SetActive(true);
			opponet.win.SetActive(false);

			// Only the winner's fee effect is turned on; a draw turns on both.
			me.feeEffect.SetActive(true);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_win", 1f);
		}
		else if (matchResult == MatchResult.Lose)
		{
			totalFee.transform.DOKill();
			totalFee.transform.DOPunchPosition(Vector3.up * 15, 0.15f, 10).SetLoops(7);
			DOVirtual.Float(m_MultiTable.fee * 2f, 0f, 1f, (value) =>
			{
				totalFee.text = UtilString.GetComma((long)value);
			}).SetEase(Ease.InOutBounce);

			me.win.SetActive(false);
			opponet.win.SetActive(true);

			opponet.feeEffect.SetActive(true);

			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("se_lose", 1f);
		}
		else
		{
			totalFee.transform.DOKill();
			totalFee.transform.DOPunchPosition(Vector3.up * 15, 0.15f, 10).SetLoops(7);
			DOVirtual.Float(m_MultiTable.fee * 2f, 0f, 1f, (value) =>
			{
				totalFee.text = UtilString.GetComma((long)value);
			}).SetEase(Ease.InOutBounce);

			me.win.SetActive(false);
			opponet.win.SetActive(false);

			draw.SetActive(true);

			me.feeEffect.SetActive(true);
			opponet.feeEffect.SetActive(true);
		}


		//업적보고
		yield return new WaitForSeconds(3f);
		// The top bar is refreshed only after the reveal, so it shows the saved gold and level
		// once the animation has played.
		SingletonMonoBehaviour<UIViewManager>.Instance.Top.SetUser(user, true);
		if (SingletonMonoBehaviour<GooglePlayManager>.Instance.IsAuth)
		{
			History.Multi multi = user.history.multi;

			// The leaderboard receives the total multiplayer win count, not this match's score,
			// and only when signed in.
			SingletonMonoBehaviour<GooglePlayManager>.Instance.ReportScore("YOUR_LEADERBOARD_ID", multi.win);
		}


		// On a level-up, EndStep waits until the reward view closes and calls OnLevelUpClose;
		// otherwise it runs at once.
		if ( isLevelUp )
		{
			SingletonMonoBehaviour<UIViewManager>.Instance.Common.ShowLevelUp();
			yield return new WaitForSeconds(2f);
			SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILevelUpReward), null, OnLevelUpClose);
		}
		else
		{
			EndStep();
		}

		yield return null;
	}

	private void OnLevelUpClose( Dictionary<string, object> message )
	{
		EndStep();
	}

	private void EndStep()
	{
		// Both buttons come back only here, so leaving or rematching becomes possible only after
		// the whole result sequence, including any level-up reward, has finished.
		searchOpponet.SetActive(true);
		back.SetActive(true);

		SingletonMonoBehaviour<GameManager>.Instance.GameResultEnd(m_Win);
	}

	public void OnCancelClick()
	{
		// Rebuilds the view stack as lobby then room list, disconnects from Photon and returns to
		// the lobby.
		SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
		SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby), null, null);
		SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UIMultiRooms), null, null);

		PhotonNetwork.Disconnect();

		SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
	}

	public void OnSerachOpponetClick()
	{
		// The connection is dropped before the gold check, so it is gone even when a rematch
		// cannot be paid for.
		PhotonNetwork.Disconnect();

		var user = SingletonMonoBehaviour<AppManager>.Instance.User;
		// A rematch on the same table needs at least its fee in gold. Otherwise the gold prompt's
		// OK clears the views, selects the shop category and goes to the lobby.
		if (user.info.Gold >= m_MultiTable.fee)
		{
			SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
			SingletonMonoBehaviour<GameManager>.Instance.GameDestroy();
			SingletonMonoBehaviour<GameManager>.Instance.GameStart(GameType.MultiPin10, m_MultiTable.id);
			
		}
		else
		{
			Action OKAction = () =>
			{
				SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
				SingletonMonoBehaviour<UIViewManager>.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
				SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
			};

			Action CancelAction = () =>
			{

			};
			SingletonMonoBehaviour<UIViewManager>.Instance.ShowGoldMessageBox(OKAction, CancelAction);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape asks for confirmation only when this screen is in front; any view pushed over
			// it, such as the level-up reward, is simply backed out of.
			if (SingletonMonoBehaviour<UIViewManager>.Instance.GetFrontView().GetType() == typeof(UIMultiResult))
			{
				Action OKAction = () =>
				{
					SingletonMonoBehaviour<UIViewManager>.Instance.RemoveAll();
					SingletonMonoBehaviour<UIViewManager>.Instance.PushView(typeof(UILobby), null, null);
					SingletonMonoBehaviour<AppManager>.Instance.GotoLobby();
				};

				Action CancelAction = () =>
				{

				};

				SingletonMonoBehaviour<UIViewManager>.Instance.ShowMessageBox(UtilLocal.Get(199), UtilLocal.Get(76), OKAction, CancelAction);
			}
			else
			{
				SingletonMonoBehaviour<UIViewManager>.Instance.BackView();
			}
		}
	}
}
