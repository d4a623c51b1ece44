using System;

/// <summary>
/// The player's settings.
/// </summary>
[Serializable]
public class Option
{
    public enum SpinType
    {
        Swipe,
        Gyro,
        Ok
    }

    public bool pushEnable = true;
    public SpinType spinType = SpinType.Swipe;
}
