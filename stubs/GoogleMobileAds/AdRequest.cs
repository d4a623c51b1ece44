// Stand-in for AdMob's AdRequest.
namespace GoogleMobileAds.Api;

public class AdRequest
{
}
