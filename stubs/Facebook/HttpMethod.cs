// Stand-in for Facebook's HttpMethod.
namespace Facebook.Unity;

public enum HttpMethod { GET }
