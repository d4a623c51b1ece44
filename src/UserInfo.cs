using System;

/// <summary>
/// The player's profile: name, picture URL, country code, gold, level and exp.
/// </summary>
[Serializable]
public class UserInfo
{
    public string UserName = "Guest";
    public string Image = "";
    public string Country = "";
    public long Gold = 0;
    public int Level = 1;
    public long Exp = 0;
}
