// Stand-in for Facebook's FB: login cancelled unless a test sets TestUser; answers next tick.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity;

public static class FB
{
    public class TestAccount { public string Name, PictureUrl; }

    // Test hook, cleared on Engine.Reset.
    public static TestAccount TestUser;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }

    static FB() => Engine.Resetting += () => (TestUser, IsInitialized, IsLoggedIn) = (null, false, false);

    public static void Init(InitDelegate onInitComplete = null)
    {
        GoogleMobileAds.Api.NextTick.Run(() =>
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        });
    }

    public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
    {
        CheckInit();
        TestAccount user = TestUser;
        GoogleMobileAds.Api.NextTick.Run(() =>
        {
            // Without TestUser every login comes back cancelled on the next tick, whereas the real
            // SDK shows Facebook's login dialog and answers once the user acts.
            IsLoggedIn = user != null;
            callback?.Invoke(new Result { Cancelled = user == null });
        });
    }

    // "name" and "picture" ({"data": {"url"}}) of the test user.
    public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
    {
        CheckInit();
        TestAccount user = IsLoggedIn ? TestUser : null;
        GoogleMobileAds.Api.NextTick.Run(() =>
        {
            var result = new Result();
            if (user == null) result.Error = "Not logged in";
            else
            {
                // Only name and picture are filled in, while the real Graph API answers any query.
                if (query.Contains("name")) result.ResultDictionary["name"] = user.Name;
                if (query.Contains("picture"))
                {
                    var data = new Dictionary<string, object> { ["url"] = user.PictureUrl };
                    result.ResultDictionary["picture"] = new Dictionary<string, object> { ["data"] = data };
                }
            }
            callback?.Invoke(result);
        });
    }

    private static void CheckInit()
    {
        if (!IsInitialized) throw new System.InvalidOperationException("FB.Init() not called");
    }
}
