using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Score sheet of one player: the rolls of every frame (1-based) with ten-pin strike and spare
/// bonuses for any rack size. Only public fields are serialized, so it round-trips as JSON.
/// </summary>
public class BowlingScore
{
    public enum KnockDown
    {
        Normal,
        Spare,
        // StrikeN is the Nth strike in a row.
        Strike1,
        Strike2,
        Strike3,
        Strike4,
        Strike5,
        Strike6,
    }

    public int totalFrame = 0;
    public int maxPins = 10;
    public List<List<int>> frames = new List<List<int>>();

    [JsonIgnore]
    public int TotalScore
    {
        get
        {
            int total = 0;
            for (int i = 1; i <= frames.Count; i++)
            {
                total += GetFrameLastScore(i);
            }
            return total;
        }
    }

    //-----------------------------------------------------------------------
    public void Init(int totalFrame, int maxPins)
    {
        this.totalFrame = totalFrame;
        this.maxPins = maxPins;
        frames.Clear();
        for (int i = 0; i < totalFrame; i++)
        {
            frames.Add(new List<int>());
        }
    }

    //-----------------------------------------------------------------------
    public void AddScore(int frame, int knockDownPins)
    {
        frames[frame - 1].Add(knockDownPins);
    }

    //-----------------------------------------------------------------------
    public List<int> GetFrameScore(int frame)
    {
        if (frame < 1 || frame > frames.Count)
        {
            return null;
        }
        return frames[frame - 1];
    }

    //-----------------------------------------------------------------------
    public int GetRollCount()
    {
        int count = 0;
        for (int i = 0; i < frames.Count; i++)
        {
            count += frames[i].Count;
        }
        return count;
    }

    /// <summary>
    /// Score of the frame: its pins plus the bonus rolls made so far (the next two rolls after a
    /// strike, the next one after a spare). The last frame counts its own rolls only.
    /// </summary>
    public int GetFrameLastScore(int frame)
    {
        List<int> rolls = GetFrameScore(frame);
        if (rolls == null)
        {
            return 0;
        }

        int score = 0;
        for (int i = 0; i < rolls.Count; i++)
        {
            score += rolls[i];
        }

        if (frame < totalFrame && rolls.Count > 0)
        {
            int bonusCount = 0;
            if (rolls[0] == maxPins)
            {
                bonusCount = 2;
            }
            else if (rolls.Count == 2 && rolls[0] + rolls[1] == maxPins)
            {
                bonusCount = 1;
            }

            for (int f = frame; f < frames.Count && bonusCount > 0; f++)
            {
                for (int i = 0; i < frames[f].Count && bonusCount > 0; i++)
                {
                    score += frames[f][i];
                    bonusCount--;
                }
            }
        }
        return score;
    }

    /// <summary>
    /// The mark of each roll of the frame: Strike1 for a strike, Spare or Normal. A roll is a
    /// strike when it clears a fresh rack and a spare when it clears the rest of one; the last
    /// frame racks again after a strike or spare.
    /// </summary>
    private List<KnockDown> GetMarks(List<int> rolls)
    {
        List<KnockDown> marks = new List<KnockDown>();
        int standing = maxPins;
        bool fresh = true;
        for (int i = 0; i < rolls.Count; i++)
        {
            standing -= rolls[i];
            if (standing <= 0)
            {
                marks.Add(fresh ? KnockDown.Strike1 : KnockDown.Spare);
                standing = maxPins;
                fresh = true;
            }
            else
            {
                // A rack's second roll ends it (a gutter first roll leaves it full, but not fresh).
                marks.Add(KnockDown.Normal);
                standing = fresh ? standing : maxPins;
                fresh = !fresh;
            }
        }
        return marks;
    }

    /// <summary>
    /// Of the frame's last roll; a strike counts the strikes in a row before it, up to Strike6.
    /// </summary>
    public KnockDown GetKnockDown(int frame)
    {
        List<int> rolls = GetFrameScore(frame);
        if (rolls == null || rolls.Count == 0)
        {
            return KnockDown.Normal;
        }

        List<KnockDown> all = new List<KnockDown>();
        for (int f = 1; f <= frame; f++)
        {
            all.AddRange(GetMarks(frames[f - 1]));
        }

        KnockDown last = all[all.Count - 1];
        if (last != KnockDown.Strike1)
        {
            return last;
        }

        int streak = 0;
        for (int i = all.Count - 1; i >= 0 && all[i] == KnockDown.Strike1; i--)
        {
            streak++;
        }
        return KnockDown.Strike1 + (System.Math.Min(streak, 6) - 1);
    }

    /// <summary>
    /// The frame's rolls as sheet marks, e.g. "X", "7 /", "- 3".
    /// </summary>
    public string GetFrameMarks(int frame)
    {
        List<int> rolls = GetFrameScore(frame);
        if (rolls == null)
        {
            return "";
        }

        List<KnockDown> marks = GetMarks(rolls);
        List<string> texts = new List<string>();
        for (int i = 0; i < rolls.Count; i++)
        {
            if (marks[i] == KnockDown.Strike1)
            {
                texts.Add("X");
            }
            else if (marks[i] == KnockDown.Spare)
            {
                texts.Add("/");
            }
            else
            {
                texts.Add(rolls[i] == 0 ? "-" : rolls[i].ToString());
            }
        }
        return string.Join(" ", texts);
    }

    /// <summary>
    /// A frame ends after a strike or two rolls; the last frame after two rolls without a strike
    /// or spare, otherwise after a third roll.
    /// </summary>
    public bool IsTurnEnd(int frame)
    {
        List<int> rolls = GetFrameScore(frame);
        if (rolls == null || rolls.Count == 0)
        {
            return false;
        }

        if (frame < totalFrame)
        {
            return rolls[0] == maxPins || rolls.Count >= 2;
        }

        if (rolls.Count == 2)
        {
            return rolls[0] != maxPins && rolls[0] + rolls[1] != maxPins;
        }
        return rolls.Count >= 3;
    }

    //-----------------------------------------------------------------------
    public bool IsGameEnd(int frame)
    {
        return frame >= totalFrame && IsTurnEnd(frame);
    }
}
