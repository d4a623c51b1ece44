using System.Globalization;

/// <summary>
/// The device locale.
/// </summary>
public static class UtilLocale
{
    /// <summary>
    /// Language and region of the current culture, e.g. "en_US" ("zh-Hans-CN" gives "zh_CN"); a
    /// culture without a region gives "en_US".
    /// </summary>
    public static string GetLocaleCode()
    {
        string[] parts = CultureInfo.CurrentCulture.Name.Split('-');
        if (parts.Length < 2)
        {
            return "en_US";
        }
        return parts[0] + "_" + parts[parts.Length - 1];
    }
}
