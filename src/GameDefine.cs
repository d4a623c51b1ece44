/// <summary>
/// Build-wide constants.
/// </summary>
public static class GameDefine
{
    // Part of the save file name, so a development build keeps its own save.
    public const int dev = 0;
}
