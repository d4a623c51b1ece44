using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared notices over every view: a text notice, the strike / spare / score effect, the knocked
/// pin count, the frame number and level up. Each shows its text for two seconds, then hides.
/// </summary>
public class UICommon : MonoBehaviour
{
    public Text textNotice;
    public Text knockDown;
    public Text knockDownPins;
    public Text frameNotice;
    public Text levelUp;

    private const float ShowTime = 2f;

    // Hide time per shown text, on the unscaled clock so a paused game (timeScale 0) still hides it.
    private Dictionary<Text, float> m_HideTimes = new Dictionary<Text, float>();

    //-----------------------------------------------------------------------
    void Awake()
    {
        textNotice.gameObject.SetActive(false);
        knockDown.gameObject.SetActive(false);
        knockDownPins.gameObject.SetActive(false);
        frameNotice.gameObject.SetActive(false);
        levelUp.gameObject.SetActive(false);
    }

    //-----------------------------------------------------------------------
    void Update()
    {
        List<Text> texts = new List<Text>(m_HideTimes.Keys);
        for (int i = 0; i < texts.Count; i++)
        {
            if (Time.unscaledTime >= m_HideTimes[texts[i]])
            {
                texts[i].gameObject.SetActive(false);
                m_HideTimes.Remove(texts[i]);
            }
        }
    }

    //-----------------------------------------------------------------------
    private void Show(Text target, string text)
    {
        // A new text restarts the two seconds.
        target.text = text;
        target.gameObject.SetActive(true);
        m_HideTimes[target] = Time.unscaledTime + ShowTime;
    }

    //-----------------------------------------------------------------------
    public void ShowTextNotice(string text)
    {
        Show(textNotice, text);
    }

    /// <summary>
    /// Strikes in a row and spares show their name, a plain roll the frame's points; the total
    /// score follows on a second line.
    /// </summary>
    public void ShowKnockDown(BowlingScore.KnockDown kind, int frameLastScore, int totalScore)
    {
        string name;
        if (kind == BowlingScore.KnockDown.Normal)
        {
            name = UtilLocal.Get(908, frameLastScore);
        }
        else
        {
            // 901..906 name Strike1..Strike6, 907 the spare.
            name = UtilLocal.Get(kind == BowlingScore.KnockDown.Spare ? 907 : 901 + (kind - BowlingScore.KnockDown.Strike1));
        }
        Show(knockDown, name + "\n" + UtilLocal.Get(909, totalScore));
    }

    //-----------------------------------------------------------------------
    public void ShowKnockDownPIns(int count)
    {
        Show(knockDownPins, UtilLocal.Get(910, count));
    }

    //-----------------------------------------------------------------------
    public void ShowFrameNotice(string frame)
    {
        Show(frameNotice, UtilLocal.Get(911, frame));
    }

    //-----------------------------------------------------------------------
    public void ShowLevelUp()
    {
        Show(levelUp, UtilLocal.Get(912));
    }
}
