/*
 * Checks BowlingScore on its own, without the engine. Play builds a sheet for a given number of
 * frames and pins and feeds each frame's rolls to AddScore in order. The tests then read frame
 * scores, totals, knockdown kinds and the ends of turns and games. They cover strike and spare
 * bonuses, the last frame's extra roll, and a JSON round trip that must keep a frame in progress
 * so that scoring can go on.
 */
using Newtonsoft.Json;
using Xunit;

public class BowlingScoreTests
{
    /// <summary>
    /// rolls[0] is frame 1, rolls[1] frame 2 and so on, so the rolls fill frames in order with no
    /// gaps; frames past rolls.Length stay unplayed.
    /// </summary>
    static BowlingScore Play(int frames, int pins, params int[][] rolls)
    {
        BowlingScore score = new BowlingScore();
        score.Init(frames, pins);
        for (int f = 0; f < rolls.Length; f++)
        {
            foreach (int roll in rolls[f])
            {
                score.AddScore(f + 1, roll);
            }
        }
        return score;
    }

    [Fact]
    public void StrikesAndSparesTakeTheirBonusRollsAsTheyCome()
    {
        BowlingScore score = Play(10, 10, new[] { 10 }, new[] { 7, 3 });
        // The strike in frame 1 gets 10 + 7 + 3 = 20 once frame 2 is done. Frame 2 reads only its
        // 10 because its spare bonus has not been rolled yet, so the total is 30.
        Assert.Equal((20, 10, 30), (score.GetFrameLastScore(1), score.GetFrameLastScore(2), score.TotalScore));
        Assert.Equal(BowlingScore.KnockDown.Spare, score.GetKnockDown(2));
        // The two rolls reaching the pin count make a spare even when the first roll is 0.
        Assert.Equal(BowlingScore.KnockDown.Spare, Play(10, 10, new[] { 0, 10 }).GetKnockDown(1));
        Assert.True(score.IsTurnEnd(1));
        Assert.False(score.IsTurnEnd(3));

        score.AddScore(3, 4);
        // The 4 completes frame 2's spare bonus (10 + 4 = 14), so the total is 20 + 14 + 4 = 38.
        Assert.Equal((14, 38, BowlingScore.KnockDown.Normal), (score.GetFrameLastScore(2), score.TotalScore, score.GetKnockDown(3)));
        Assert.False(score.IsTurnEnd(3));
        // Rolls are counted over the whole sheet: one for the strike, two for the spare and one in
        // frame 3.
        Assert.Equal(4, score.GetRollCount());

        int[][] perfect = new int[10][];
        for (int f = 0; f < 9; f++)
        {
            perfect[f] = new[] { 10 };
        }
        // Nine single strikes and three in the tenth frame make twelve strikes, 30 per frame, 300.
        perfect[9] = new[] { 10, 10, 10 };
        score = Play(10, 10, perfect);
        Assert.Equal(300, score.TotalScore);
        // Within one unbroken run of strikes the kind differs by frame: frame 3 reads Strike3 and
        // frame 10 reads Strike6.
        Assert.Equal(BowlingScore.KnockDown.Strike6, score.GetKnockDown(10));
        Assert.Equal(BowlingScore.KnockDown.Strike3, score.GetKnockDown(3));
        Assert.True(score.IsGameEnd(10));
    }

    [Fact]
    public void TheLastFrameGivesAThirdRollOnlyAfterAStrikeOrSpare()
    {
        // With two frames, frame 2 is the last, and an open 3 + 4 there ends the game.
        Assert.True(Play(2, 10, new[] { 3, 4 }, new[] { 3, 4 }).IsGameEnd(2));
        BowlingScore spare = Play(2, 10, new[] { 0, 0 }, new[] { 6, 4 });
        Assert.False(spare.IsGameEnd(2));
        spare.AddScore(2, 10);
        // The spare opens a third roll. A 10 on it reads as Strike1, and the total is 0 + 6 + 4 +
        // 10 = 20.
        Assert.Equal((true, 20, BowlingScore.KnockDown.Strike1), (spare.IsGameEnd(2), spare.TotalScore, spare.GetKnockDown(2)));

        BowlingScore strike = Play(2, 10, new[] { 10 }, new[] { 10, 3 });
        Assert.False(strike.IsTurnEnd(2));
        strike.AddScore(2, 7);
        // After a strike in the last frame the turn stays open for two more rolls, and 3 + 7 on
        // them reads as a spare. Frame 1 is 10 + 10 + 3 = 23 and frame 2 is 10 + 3 + 7 = 20.
        Assert.Equal((true, 23 + 20, BowlingScore.KnockDown.Spare), (strike.IsGameEnd(2), strike.TotalScore, strike.GetKnockDown(2)));
    }

    [Fact]
    public void TheSheetRoundTripsThroughJson()
    {
        // Frame 3 is left after one roll of 3, so the copy must carry a half-done frame: 1 + 2 + 1
        // = 4 rolls and a pin count of 5 frames.
        BowlingScore score = Play(5, 10, new[] { 10 }, new[] { 5, 5 }, new[] { 3 });
        BowlingScore copy = JsonConvert.DeserializeObject<BowlingScore>(JsonConvert.SerializeObject(score));
        Assert.Equal((score.TotalScore, 5, 4), (copy.TotalScore, copy.totalFrame, copy.GetRollCount()));
        Assert.Equal(BowlingScore.KnockDown.Normal, copy.GetKnockDown(3));
        copy.AddScore(3, 7);
        // The 7 making a spare with the copied 3 shows that the first roll of the open frame
        // survived serialization.
        Assert.Equal(BowlingScore.KnockDown.Spare, copy.GetKnockDown(3));
        Assert.True(copy.IsTurnEnd(3));
    }
}
