/*
 * Holds one bowling frame's per-roll scores, remaining pin counts and obstacle objects, and works
 * out from the number of scores whether the frame is finished and which roll comes next. StageData
 * calls IsComplete and GetCurRoll with a maxScore of 10 to find where play resumes. The final
 * frame follows the bonus-roll rule for a strike or a spare.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Stage{
    [System.Serializable]
    public class FrameData
    {
        [SerializeField]
        private List<GameObject> m_Obstacles;

        [SerializeField]
        private List<int> m_Scores;

        [SerializeField]
        private List<int> m_RemainPinNums;

        public FrameData(){
        }

        public List<GameObject> Obstacles
        {
            get
            {
                return m_Obstacles;
            }
            set
            {
                m_Obstacles = value;
            }
        }
        public List<int> Scores
        {
            get
            {
                return m_Scores;
            }
            set
            {
                m_Scores = value;
            }
        }
        public List<int> RemainPinNums
        {
            get
            {
                return m_RemainPinNums;
            }
            set
            {
                m_RemainPinNums = value;
            }
        }

        /// <summary>
        /// A frame that is not the last ends after a single roll scoring maxScore, or after any two
        /// rolls. The final frame ends after two rolls only when neither a strike nor a spare
        /// occurred; otherwise it ends after the third. With maxScore 10, a final frame of [4,5] is
        /// complete, while [4,6] and [10,3] are not.
        /// </summary>
        public bool IsComplete(bool isLastFrame,int maxScore)
        {
            if (!isLastFrame)
            {
                if ((m_Scores.Count == 1)&&(m_Scores[0] == maxScore))
                {
                    return true;
                }
                else if(m_Scores.Count == 2)
                {
                    return true;
                }
            }
            else
            {
                if (m_Scores.Count == 2)
                {
                    if (m_Scores[0] != maxScore)
                    {
                        if (m_Scores[0] + m_Scores[1] != maxScore)
                        {
                            return true;
                        }
                    }
                }
                if (m_Scores.Count == 3)
                {
                    return true;
                }
            }

           return false;
        }

        /// <summary>
        /// Returns the 1-based number of the next roll, which is the score count plus one. Counts
        /// past a frame's last roll fall through to 1.
        /// </summary>
        public int GetCurRoll(bool isLastFrame,int maxScore)
        {
            if (!isLastFrame)
            {
                if(m_Scores.Count == 0){
                    return 1;
                }
                else if (m_Scores.Count == 1)
                {
                    return 2;
                }
            }
            else
            {
                if (m_Scores.Count == 0)
                {
                    return 1;
                }
                else if (m_Scores.Count == 1)
                {
                    return 2;
                }
                else if (m_Scores.Count == 2)
                {
                    return 3;
                }
            }

            return 1;
        }
    }
}
