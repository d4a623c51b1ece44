/*
 * Holds the frame list and goal score of one stage prefab and controls that stage's obstacles
 * frame by frame. GetStartInfo uses FrameData.IsComplete and GetCurRoll to find the first
 * unfinished frame and its next roll. ShowObstacle swaps in that frame's obstacles and restarts
 * their tweens, and RestartPlayerMaker cycles obstacles whose PlayMaker state machine sits in the
 * hit state. Frame numbers passed in and out are 1-based.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Stage{
    public class StageData : MonoBehaviour
    {
        [SerializeField]
        List<FrameData> m_FrameDatas;

        public List<FrameData> FrameDatas
        {
            get
            {
                return m_FrameDatas;
            }
        }

        [SerializeField]
        int m_GoalTotalScore = 50;

        public int goalTotalScore
        {
            get
            {
                return m_GoalTotalScore;
            }
        }

        public void CheckData()
        {
            
        }

    	/// <summary>
    	/// Reaching the goal exactly counts, so with the default goal of 50 a total of 50 returns
    	/// true.
    	/// </summary>
    	public bool CheckGoal(int totalScore)
        {
            if (totalScore >= m_GoalTotalScore)
            {
                return true;
            }
            return false;
        }

        public bool GetStartInfo(out int frame,out int roll)
        {
            frame = 1;
            roll = 1;
            for (int i = 0; i < m_FrameDatas.Count; i++)
            {
                // Only the last entry in the list is scored as the final frame, so only that frame
                // may take a third roll.
                if(i < m_FrameDatas.Count - 1)
                {
                    if (!m_FrameDatas[i].IsComplete(false, 10))
                    {
                        frame = i + 1;
                        roll = m_FrameDatas[i].GetCurRoll(false, 10);
                        return true;
                    }
                }
                else
                {
                    if (!m_FrameDatas[i].IsComplete(true, 10))
                    {
                        frame = i + 1;
                        roll = m_FrameDatas[i].GetCurRoll(true, 10);
                        return true;
                    }
                }
            }
            // Reached when every frame is complete or the list is empty; frame and roll then stay
            // at 1.
            return false;
        }

        public void ShowObstacle(int frame)
        {
            int index = frame - 1;

            // Hides every direct child first so that obstacles from earlier frames disappear; this
            // frame's obstacles are switched back on below.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            
            for (int i = 0; i < m_FrameDatas[index].Obstacles.Count; i++)
            {
                m_FrameDatas[index].Obstacles[i].SetActive(true);

                var components = m_FrameDatas[index].Obstacles[i].GetComponentsInChildren<DOTweenAnimation>();
                if (components != null && components.Length > 0)
                {
                    foreach (var c in components)
                    {
                        c.DORestart(false);
                    }
                }
            }
        }

        public void RestartPlayerMaker(int frame)
        {
            int index = frame - 1;
            for (int i = 0; i < m_FrameDatas[index].Obstacles.Count; i++)
            {
                m_FrameDatas[index].Obstacles[i].SetActive(true);
                PlayMakerFSM[] components = m_FrameDatas[index].Obstacles[i].GetComponentsInChildren<PlayMakerFSM>();
                if (components != null && components.Length > 0)
                {
                    foreach (var c in components)
                    {
                        // Only state machines currently in the HitByBall state are switched off
                        // and back on; the others keep running untouched.
                        if(c.ActiveStateName == "HitByBall")
                        {
                            c.gameObject.SetActive(false);
                            c.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
}
