/*
 * Shows a native ad in place of a fallback layout. Start shows the normal root and requests an ad
 * from AdMobManager, LateUpdate requests again once more than twelve seconds have passed, and
 * resuming from pause resets that timer and requests at once. On success the callback switches to
 * the ad root, fills each part, hides the optional parts the ad lacks and registers the filled
 * objects with the ad. On error it switches back to the normal root.
 */
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINativeAds : MonoBehaviour
{
	/// <summary>
	/// Seconds between refresh requests, compared against m_ElapsedTime.
	/// </summary>
	const float RequetInterval = 12.0f;

	public GameObject normalRoot;
	public GameObject nativeAdsRoot;

	public Image adChoicesLogo;
	public Text headline;
	public RectTransform headlineTransform;
	public Text advertiser;
	public GameObject starRatingRoot;
	public Image starRating;
	public Image icon;
	public Image image;
	public GameObject callToActionRoot;
	public Text callToAction;

	private float m_ElapsedTime = 0f;

	void Start ()
	{
		normalRoot.SetActive(true);
		nativeAdsRoot.SetActive(false);
		RequestNativeAds();
	}
	
	void LateUpdate()
	{
		m_ElapsedTime += Time.deltaTime;
		// The check is strictly greater than, so the request fires on the first frame past twelve
		// seconds; the timer then restarts at zero and drops the overshoot.
		if (m_ElapsedTime > RequetInterval)
		{
			RequestNativeAds();
			m_ElapsedTime = 0f;
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause == false)
		{
			m_ElapsedTime = 0f;
			RequestNativeAds();
		}
	}

	public void RequestNativeAds()
	{
		SingletonMonoBehaviour<AdMobManager>.Instance.RequestNativeAd((error, nativeAd) =>
		{
			if (string.IsNullOrEmpty(error))
			{
				normalRoot.SetActive(false);
				nativeAdsRoot.SetActive(true);

				// Ad Choices Logo
				this.adChoicesLogo.sprite = GetSprite(nativeAd.GetAdChoicesLogoTexture());
				nativeAd.RegisterAdChoicesLogoGameObject(adChoicesLogo.gameObject);

				// HeadLine
				this.headline.text = nativeAd.GetHeadlineText();
				FitTextAndCheckCollider(this.headline);
				nativeAd.RegisterHeadlineTextGameObject(headline.gameObject);

				// Image
				if (nativeAd.GetImageTextures().Count > 0)
				{
					// White leaves the sprite's own colours untinted, undoing the solid colour
					// from a previous ad that had no image.
					image.color = Color.white;
					this.image.sprite = GetSprite(nativeAd.GetImageTextures()[0]);
					List<GameObject> gameobjects = new List<GameObject>();
					// One list entry is added per texture, all pointing to the same image object,
					// so three textures register that object three times while only the first
					// texture is shown.
					for (int i = 0; i < nativeAd.GetImageTextures().Count; i++)
					{
						gameobjects.Add(this.image.gameObject);
					}
					nativeAd.RegisterImageGameObjects(gameobjects);
				}
				else
				{
					// Without image textures the image shows a solid tint and keeps whatever
					// sprite it already had.
					image.color = new Color(37.0f / 256.0f, 68.0f / 256.0f, 113.0f / 256.0f);
				}

				// Advertiser
				if (!string.IsNullOrEmpty(nativeAd.GetAdvertiserText()))
				{
					advertiser.gameObject.SetActive(true);
					advertiser.text = nativeAd.GetAdvertiserText();
					FitTextAndCheckCollider(advertiser);
					nativeAd.RegisterAdvertiserTextGameObject(advertiser.gameObject);
				}
				else
				{
					advertiser.gameObject.SetActive(false);
				}

				// Icon
				if (nativeAd.GetIconTexture())
				{
					icon.gameObject.SetActive(true);
					icon.sprite = GetSprite(nativeAd.GetIconTexture());
					nativeAd.RegisterIconImageGameObject(icon.gameObject);
				}
				else
				{
					icon.gameObject.SetActive(false);
				}

				// Star Rating
				if (nativeAd.GetStarRating() > 0)
				{
					starRatingRoot.SetActive(true);
					// Scales the rating from five stars to a fill fraction, e.g. 4.5 gives 0.9.
					starRating.fillAmount = (float)(nativeAd.GetStarRating() / 5.0);
				}
				else
				{
					starRatingRoot.SetActive(false);
				}

				// Call To Action
				callToAction.text = nativeAd.GetCallToActionText();
				nativeAd.RegisterCallToActionGameObject(callToActionRoot);
			}
			else
			{
				normalRoot.SetActive(true);
				nativeAdsRoot.SetActive(false);
			}
		});
	}

	Sprite GetSprite(Texture2D texture)
	{
		// The sprite covers the whole texture with a centred pivot, and each call creates a new
		// sprite.
		Rect textureRect = new Rect(0, 0, texture.width, texture.height);
		Sprite sprite = Sprite.Create(texture, textureRect, new Vector2(0.5f, 0.5f));
		return sprite;
	}

	/// <summary>
	/// Sizes a BoxCollider to the drawn text, adding the collider if it is missing. Width is the
	/// smaller of the rect width and the preferred width, e.g. a 300-wide rect holding 180 of text
	/// gives 180. Centring at half that width makes the collider span 0 to width in local x, while
	/// the existing centre y/z and size z are kept.
	/// </summary>
	void FitTextAndCheckCollider(Text targetText)
	{
		BoxCollider collider = targetText.GetComponent<BoxCollider>();
		if (collider == null)
		{
			collider = targetText.gameObject.AddComponent<BoxCollider>();
		}
		float width = targetText.GetPixelAdjustedRect().width;
		if(width >= targetText.preferredWidth)
		{
			width = targetText.preferredWidth;
		}
		float height = targetText.GetPixelAdjustedRect().height;
		collider.center = new Vector3(width/2.0f, collider.center.y, collider.center.z);
		collider.size = new Vector3(width, height, collider.size.z);
	}
}
