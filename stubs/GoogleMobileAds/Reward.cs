// Stand-in for AdMob's Reward.
namespace GoogleMobileAds.Api;

public class Reward
{
    public string Type { get; set; }
    public double Amount { get; set; }
}
