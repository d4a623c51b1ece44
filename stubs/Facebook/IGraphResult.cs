// Stand-in for Facebook's IGraphResult.
namespace Facebook.Unity;

public interface IGraphResult : IResult
{
}
