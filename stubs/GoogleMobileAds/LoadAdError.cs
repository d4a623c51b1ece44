// Stand-in for AdMob's LoadAdError.
namespace GoogleMobileAds.Api;

/// <summary>
/// This stub carries only the message, while AdMob's LoadAdError also gives a code and a domain.
/// </summary>
public class LoadAdError
{
    private readonly string m_Message;

    public LoadAdError(string message) => m_Message = message;

    public string GetMessage() => m_Message;
}
