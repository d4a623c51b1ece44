/*
 * Fills a two-player header from UserInfo records: each UIUserInfo puts a player's name, level,
 * experience fill, picture and flag into its widgets, and the parent class also shows a
 * comma-formatted total fee.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMultiTop : MonoBehaviour
{
	[System.Serializable]
	public class UIUserInfo
	{
		public Text userName;
		public Text level;
		public Image expGauage;
		public Image userImage;
		public Image flag;
		public UIGameTimer timer;
		public GameObject turn;

		public void Set(UserInfo info)
		{
			userName.text = info.UserName;
			level.text = info.Level.ToString();

			LevelTable lvTable = SingletonMonoBehaviour<TableManager>.Instance.GetLevel(info.Level);
			if (lvTable != null)
			{
				// Fill is current experience over the level's NeedExp, e.g. 30 of 120 gives 0.25;
				// when no level row is found, the gauge keeps its previous fill.
				expGauage.fillAmount = (float)info.Exp / lvTable.NeedExp;
			}

			SingletonMonoBehaviour<ResourceManager>.Instance.RequestUserImage(userImage, info.Image);
			flag.sprite = SingletonMonoBehaviour<ResourceManager>.Instance.GetFlag(info.Country);

			// Every Set hides the turn marker, so it has to be shown again after a player is set.
			turn.SetActive(false);
		}
	}

	public UIUserInfo me;
	public UIUserInfo opponet;

	public Text totalFee;

	public void SetMe(UserInfo info)
	{
		me.Set(info);
	}

	public void SetOpponet(UserInfo info)
	{
		opponet.Set(info);
	}

	public void SetTotalFee(long fee)
	{
		totalFee.text = fee.GetComma();
	}
}
