// Stand-in for AdMob's Reward (the program reads nothing of it).
namespace GoogleMobileAds.Api;

public class Reward
{
}
