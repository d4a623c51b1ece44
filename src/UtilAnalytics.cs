/*
 * Wraps Firebase Analytics calls so that game code logs fixed event and parameter names. The
 * events cover level up, screen changes, the start and result of a 1:1 match, and stage start,
 * clear and failure. Each method makes one Firebase call. The three match results share
 * LogMultiEnd and differ only in the event name.
 */
using Firebase.Analytics;

/// <summary>
/// The game's analytics events (Firebase Analytics).
/// </summary>
public static class UtilAnalytics
{
    //-----------------------------------------------------------------------
    public static void LevelUp(int level)
    {
        FirebaseAnalytics.LogEvent("level_up", new Parameter("level", level));
    }

    //-----------------------------------------------------------------------
    public static void ScreenName(string screenName)
    {
        // The same string is passed as both the screen name and the screen class.
        FirebaseAnalytics.SetCurrentScreen(screenName, screenName);
    }

    //-----------------------------------------------------------------------
    public static void MultiStart(int tableId)
    {
        // Uses the same table_id parameter name as the match end events sent by LogMultiEnd.
        FirebaseAnalytics.LogEvent("multi_start", new Parameter("table_id", tableId));
    }

    //-----------------------------------------------------------------------
    public static void MultiWin(int tableId, int myScore, int opponentScore)
    {
        LogMultiEnd("multi_win", tableId, myScore, opponentScore);
    }

    //-----------------------------------------------------------------------
    public static void MultiLose(int tableId, int myScore, int opponentScore)
    {
        LogMultiEnd("multi_lose", tableId, myScore, opponentScore);
    }

    //-----------------------------------------------------------------------
    public static void MultiDraw(int tableId, int myScore, int opponentScore)
    {
        LogMultiEnd("multi_draw", tableId, myScore, opponentScore);
    }

    //-----------------------------------------------------------------------
    private static void LogMultiEnd(string name, int tableId, int myScore, int opponentScore)
    {
        // A match end sends three integer parameters in one event. For example, a win of 150 to
        // 120 on table 3 logs multi_win with table_id 3, my_score 150 and opponent_score 120.
        FirebaseAnalytics.LogEvent(name, new Parameter("table_id", tableId), new Parameter("my_score", myScore), new Parameter("opponent_score", opponentScore));
    }

    //-----------------------------------------------------------------------
    public static void StageStart(int stageId)
    {
        // The start, complete and fail events all carry the stage under the same parameter name,
        // stage_id.
        FirebaseAnalytics.LogEvent("stage_start", new Parameter("stage_id", stageId));
    }

    //-----------------------------------------------------------------------
    public static void StageComplete(int stageId)
    {
        FirebaseAnalytics.LogEvent("stage_complete", new Parameter("stage_id", stageId));
    }

    //-----------------------------------------------------------------------
    public static void StageFail(int stageId)
    {
        FirebaseAnalytics.LogEvent("stage_fail", new Parameter("stage_id", stageId));
    }
}
