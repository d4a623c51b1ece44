/*
 * Drives a top bar showing the player's name, avatar, flag, level, gold, stage play points and an
 * experience gauge, mirrored into a detail layout and a simple layout. SetUser reads a User record
 * and fans its values out to the individual setters. The gold and play point setters remember the
 * last value so that an animated update counts up from it. SetActive chooses which layout is
 * visible or hides the whole bar, and the click handlers open other views.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UITop : MonoBehaviour
{
    [SerializeField]
    private Text m_UserName;
    [SerializeField]
    private Image m_UserImage;
    [SerializeField]
    private Image m_Flag;
    [SerializeField]
    private Text m_Level;
    [SerializeField]
    private Text m_Gold;
    [SerializeField]
    private Image m_ExpGauage;
    public Text simpleLevel;
    public Image simpleExpGauage;
    public Text simpleGold;
    public Text simpleStagePlayPoint;

    /// <summary>
    /// Last gold passed to SetGold, used as the start of the next animated count; it starts at 0,
    /// matching the text set in Awake.
    /// </summary>
    private long m_OldGold;
    private long m_OldPlayPoint;

	public GameObject detailRoot;
	public GameObject simpleRoot;

    /// <summary>
    /// Placeholder values shown until user data arrives.
    /// </summary>
    void Awake()
    {
        m_Gold.text = "0";
        simpleGold.text = "0";
        m_Level.text = "1";
        simpleLevel.text = "1";
    }

    public void SetName(string name)
    {
        m_UserName.text = name;
    }

    public void SetLevel(long level, bool isAnimPlay = false)
    {
        if (isAnimPlay == false)
        {
            m_Level.text = level.ToString();
            simpleLevel.text = level.ToString();
        }
        else
        {
            // Restarting and then killing the transform's tweens leaves the label at its start
            // position, so repeated calls don't stack punches; five loops of 0.15 seconds shake it
            // for about 0.75 seconds.
            m_Level.transform.DORestart(true);
            m_Level.transform.DOKill();
            m_Level.transform.DOPunchPosition(Vector3.up * 10f, 0.15f, 10, 1f).SetLoops(5);
            // The new level is typed into the label over 3 seconds, independent of the shake.
            m_Level.DOText(level.ToString(), 3f);

            simpleLevel.transform.DORestart(true);
            simpleLevel.transform.DOKill();
            simpleLevel.transform.DOPunchPosition(Vector3.up * 10f, 0.15f, 10, 1f).SetLoops(5);
            simpleLevel.DOText(level.ToString(), 3f);
        }
    }

    public void SetGold(long gold, bool isAnimPlay = false)
    {
        if (isAnimPlay == false)
        {
            m_Gold.text = UtilString.GetComma(gold);
            simpleGold.text = UtilString.GetComma(gold);
        }
        else
        {
            // An unchanged value does nothing at all, so neither the animation nor the sounds
            // replay.
            if (m_OldGold != gold)
            {
                m_Gold.transform.DORestart(true);
                m_Gold.transform.DOKill();
                m_Gold.transform.DOPunchPosition(Vector3.up * 10f, 0.15f, 10, 1f).SetLoops(3);
                simpleGold.transform.DORestart(true);
                simpleGold.transform.DOKill();
                simpleGold.transform.DOPunchPosition(Vector3.up * 10f, 0.15f, 10, 1f).SetLoops(3);

                // Counts from the previous value to the new one over 0.5 seconds; for example, 100
                // to 250 shows the intermediate figures, each truncated to a whole number by the
                // cast.
                DOVirtual.Float(m_OldGold, gold, 0.5f, (value) =>
                {
                    m_Gold.text = UtilString.GetComma((long)value);
                    simpleGold.text = UtilString.GetComma((long)value);
                }).SetEase(Ease.InOutBounce);

                SoundManager.Instance.PlayOneShot("se_getgold", 1);
                SoundManager.Instance.PlayOneShot("se_goldmove", 1);
            }
        }

        // Stored in both modes, so a non-animated set also resets the baseline for the next
        // animated count.
        m_OldGold = gold;
    }

    public void SetStagePlayPoint(long playPoint, bool isAnimPlay = false)
    {
        if (isAnimPlay == false)
        {
            simpleStagePlayPoint.text = UtilString.GetComma(playPoint);
        }
        else
        {
            if (m_OldPlayPoint != playPoint)
            {
                simpleStagePlayPoint.transform.DORestart(true);
                simpleStagePlayPoint.transform.DOKill();
                simpleStagePlayPoint.transform.DOPunchPosition(Vector3.up * 10f, 0.15f, 10, 1f).SetLoops(3);

                DOVirtual.Float(m_OldPlayPoint, playPoint, 0.5f, (value) =>
                {
                    simpleStagePlayPoint.text = UtilString.GetComma((long)value);
                }).SetEase(Ease.InOutBounce);

                SoundManager.Instance.PlayOneShot("se_getgold", 1);
                SoundManager.Instance.PlayOneShot("se_goldmove", 1);
            }
        }

        // Same baseline rule as gold, but only the simple layout shows play points.
        m_OldPlayPoint = playPoint;
    }

    public void SetExp(long curExp, long needExp, bool isAnimPlay = false)
    {
        // A zero requirement leaves the gauge unchanged instead of dividing by zero.
        if (needExp == 0)
        {
            return;
        }

        // Fill ratio; for example, 30 of 120 experience gives 0.25.
        float v = (float)curExp / needExp;

        if (isAnimPlay == false)
        {
            m_ExpGauage.fillAmount = v;
            simpleExpGauage.fillAmount = v;
        }
        else
        {
            m_ExpGauage.DOFillAmount(v, 0.15f);
            simpleExpGauage.DOFillAmount(v, 0.15f);
        }
    }

    public void SetUser(User user, bool isAnimPlay = false)
    {
        SetName(user.info.UserName);
        // Level is always set without animation, even when isAnimPlay is true.
        SetLevel(user.info.Level);
        SetGold(user.info.Gold, isAnimPlay);
        SetStagePlayPoint(user.stagePlay.playPoint, isAnimPlay);

        LevelTable levelNow = TableManager.Instance.GetLevel(user.info.Level);

        // With no table row for this level, the gauge keeps whatever it showed before.
        if (levelNow != null)
        {
            SetExp(user.info.Exp, levelNow.NeedExp, isAnimPlay);
        }

        ResourceManager.Instance.RequestUserImage(m_UserImage, user.info.Image);

        m_Flag.sprite = ResourceManager.Instance.GetFlag(user.info.Country);
    }

    public void OnProfileClick()
    {
        UIViewManager.Instance.PushView(typeof(UIProfile), null, null);
    }

    public void OnOptionClick()
    {
        UIViewManager.Instance.PushView(typeof(UIOption), null, null);
    }

    public void OnGoldShopClick()
    {
        UIViewManager.Instance.Bottom.SetCategory(UIBottom.Category.Shop);
    }

    public enum Show
    {
        Detail,
        Simple,
        AllHide,
    }

    /// <summary>
    /// AllHide deactivates only the bar itself; Detail and Simple each set both roots explicitly,
    /// so the previous layout state never leaks through.
    /// </summary>
    public void SetActive(Show show)
    {
        switch(show)
        {
            case Show.Detail:
                gameObject.SetActive(true);
                detailRoot.SetActive(true);
                simpleRoot.SetActive(false);
                break;
            case Show.Simple:
                gameObject.SetActive(true);
                detailRoot.SetActive(false);
                simpleRoot.SetActive(true);
                break;
            case Show.AllHide:
                gameObject.SetActive(false);
                break;
        }
    }
}
