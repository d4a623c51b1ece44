// Stand-in for Facebook's ILoginResult.
namespace Facebook.Unity;

public interface ILoginResult : IResult
{
}
