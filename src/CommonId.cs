/// <summary>
/// Keys of the common value table (TableManager.GetCommon).
/// </summary>
public enum CommonId
{
    LevelUpRewardAd,
    StagePlayPointType1Count,
    StagePlayPointType2Count,
    StagePlayPointType1Price,
    StagePlayPointType2Price,
    RouletteLockMinutes,
    RouletteAdLimit
}
