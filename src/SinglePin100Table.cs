using System;
using System.Collections.Generic;

/// <summary>
/// The 100-pin event: level lock, frames, score goals with their gold, and the replay timer.
/// </summary>
[Serializable]
public class SinglePin100Table
{
    public int id;
    public int limitLv;
    public string iconName;
    public int mapName;
    public string mapResource;
    public int frame;
    // goalGold[i] is paid when the total score reaches goalScore[i] (ascending).
    public List<int> goalScore;
    public List<int> goalGold;
    // Minutes until the next free start, and ad-paid starts allowed meanwhile.
    public int lockMinutes;
    public int adLimit;
}
