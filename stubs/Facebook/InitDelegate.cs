// Stand-in for Facebook's InitDelegate.
namespace Facebook.Unity;

public delegate void InitDelegate();
