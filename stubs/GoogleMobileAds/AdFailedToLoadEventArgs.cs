// Stand-in for AdMob's AdFailedToLoadEventArgs.
using System;

namespace GoogleMobileAds.Api;

public class AdFailedToLoadEventArgs : EventArgs
{
    public LoadAdError LoadAdError { get; set; }
}
