using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 100-pin goals: a line per goal with its score and gold, highlighted once reached, and a
/// gauge toward the top goal. Lines are copies of the hidden template.
/// </summary>
public class UISinglePin100PlayGoal : MonoBehaviour
{
    public Text goalTemplate;
    public Image gauge;

    private List<Text> m_Goals = new List<Text>();

    //-----------------------------------------------------------------------
    public void Init(SinglePin100Table table)
    {
        goalTemplate.gameObject.SetActive(false);
        for (int i = 0; i < m_Goals.Count; i++)
        {
            Destroy(m_Goals[i].gameObject);
        }
        m_Goals.Clear();

        for (int i = 0; i < table.goalScore.Count; i++)
        {
            Text goal = Instantiate(goalTemplate, goalTemplate.transform.parent);
            goal.gameObject.SetActive(true);
            goal.text = table.goalScore[i] + " : " + ((long)table.goalGold[i]).GetComma();
            m_Goals.Add(goal);
        }
        Set(0, table);
    }

    //-----------------------------------------------------------------------
    public void Set(int totalScore, SinglePin100Table table)
    {
        for (int i = 0; i < m_Goals.Count; i++)
        {
            m_Goals[i].color = totalScore >= table.goalScore[i] ? Color.yellow : Color.white;
        }
        gauge.fillAmount = (float)totalScore / table.goalScore[table.goalScore.Count - 1];
    }
}
