// Stand-in for Facebook's AccessToken.
namespace Facebook.Unity;

public class AccessToken
{
    public string UserId { get; internal set; }
}
