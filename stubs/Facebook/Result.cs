// Stand-in for Facebook's results.
using System.Collections.Generic;

namespace Facebook.Unity;

internal class Result : ILoginResult, IGraphResult
{
    public string Error { get; set; }
    public bool Cancelled { get; set; }
    public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
}
