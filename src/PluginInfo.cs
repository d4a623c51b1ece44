using System;

/// <summary>
/// Which platform logins the player has made.
/// </summary>
[Serializable]
public class PluginInfo
{
    public bool isGooglePlayLogin = false;
    public bool isFacebookLogin = false;
}
