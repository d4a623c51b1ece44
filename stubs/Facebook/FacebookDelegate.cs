// Stand-in for Facebook's FacebookDelegate.
namespace Facebook.Unity;

public delegate void FacebookDelegate<T>(T result) where T : IResult;
