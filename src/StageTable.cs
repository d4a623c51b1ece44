using System;

/// <summary>
/// One single-player stage: scene, stage prefab ("Stage/" + stageResource) and first-clear rewards.
/// </summary>
[Serializable]
public class StageTable
{
    public int id;
    public string mapResource;
    public string stageResource;
    public int rewardExp;
    public int rewardGold;
}
