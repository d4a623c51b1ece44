using System.Globalization;

/// <summary>
/// Number formatting.
/// </summary>
public static class UtilString
{
    /// <summary>
    /// Digit grouping with commas, e.g. 1500000 gives "1,500,000". Callable as UtilString.GetComma(x)
    /// or x.GetComma().
    /// </summary>
    public static string GetComma(this long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
