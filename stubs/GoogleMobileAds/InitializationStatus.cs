// Stand-in for AdMob's InitializationStatus.
namespace GoogleMobileAds.Api;

public class InitializationStatus
{
}
