// Stand-in for AdMob's UnifiedNativeAd: the assets a test supplies.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class UnifiedNativeAd
{
    private readonly string m_Headline, m_Advertiser, m_CallToAction;
    private readonly double m_StarRating;
    private readonly List<Texture2D> m_Images;
    private readonly Texture2D m_Icon, m_AdChoicesLogo;

    /// <summary>
    /// This public constructor lets a test supply the assets, whereas real AdMob builds native ads
    /// itself from a network load.
    /// </summary>
    public UnifiedNativeAd(string headline, string advertiser = "", string callToAction = "", double starRating = 0,
        List<Texture2D> images = null, Texture2D icon = null, Texture2D adChoicesLogo = null)
    {
        (m_Headline, m_Advertiser, m_CallToAction, m_StarRating) = (headline, advertiser, callToAction, starRating);
        (m_Images, m_Icon, m_AdChoicesLogo) = (images ?? new List<Texture2D>(), icon, adChoicesLogo);
    }

    public string GetHeadlineText() => m_Headline;
    public string GetAdvertiserText() => m_Advertiser;
    public string GetCallToActionText() => m_CallToAction;
    public double GetStarRating() => m_StarRating;
    public List<Texture2D> GetImageTextures() => m_Images;
    public Texture2D GetIconTexture() => m_Icon;
    public Texture2D GetAdChoicesLogoTexture() => m_AdChoicesLogo;

    public bool RegisterAdChoicesLogoGameObject(GameObject go) => Register(go);
    public bool RegisterHeadlineTextGameObject(GameObject go) => Register(go);
    public bool RegisterAdvertiserTextGameObject(GameObject go) => Register(go);
    public bool RegisterIconImageGameObject(GameObject go) => Register(go);
    public bool RegisterCallToActionGameObject(GameObject go) => Register(go);
    public bool RegisterImageGameObjects(List<GameObject> gameObjects) => gameObjects.TrueForAll(Register);

    // Clicks reach a view through its collider.
    private static bool Register(GameObject go) => go != null && go.GetComponent<Collider>() != null;
}
