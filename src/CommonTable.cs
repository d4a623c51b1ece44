using System;

/// <summary>
/// One common value of the game (Table/CommonTable).
/// </summary>
[Serializable]
public class CommonTable
{
    public CommonId id;
    public float value;
}
