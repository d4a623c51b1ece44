using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the score sheet: a cell per frame with the roll marks and the running total, the
/// total score, and the current frame highlighted. Cells are copies of the hidden template.
/// </summary>
public class UISinglePlayScore : MonoBehaviour
{
    public Text frameTemplate;
    public Text total;

    private List<Text> m_Frames = new List<Text>();

    //-----------------------------------------------------------------------
    public void Init(int totalFrame)
    {
        frameTemplate.gameObject.SetActive(false);
        for (int i = 0; i < m_Frames.Count; i++)
        {
            Destroy(m_Frames[i].gameObject);
        }
        m_Frames.Clear();

        for (int i = 0; i < totalFrame; i++)
        {
            Text frame = Instantiate(frameTemplate, frameTemplate.transform.parent);
            frame.gameObject.name = "Frame" + (i + 1);
            frame.gameObject.SetActive(true);
            frame.text = "";
            m_Frames.Add(frame);
        }
        total.text = "0";
    }

    //-----------------------------------------------------------------------
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Frame 0 highlights none.
    /// </summary>
    public void SetFrame(int frame)
    {
        for (int i = 0; i < m_Frames.Count; i++)
        {
            m_Frames[i].color = (i == frame - 1) ? Color.yellow : Color.white;
        }
    }

    /// <summary>
    /// A played frame shows its marks over the running total, e.g. "X" over 30.
    /// </summary>
    public void SetScore(BowlingScore score)
    {
        int sum = 0;
        for (int i = 0; i < m_Frames.Count; i++)
        {
            List<int> rolls = score.GetFrameScore(i + 1);
            if (rolls != null && rolls.Count > 0)
            {
                sum += score.GetFrameLastScore(i + 1);
                m_Frames[i].text = score.GetFrameMarks(i + 1) + "\n" + sum;
            }
            else
            {
                m_Frames[i].text = "";
            }
        }
        total.text = score.TotalScore.ToString();
    }
}
