// Stand-in for Firebase Analytics' Parameter.
namespace Firebase.Analytics;

public class Parameter
{
    internal readonly string name;
    internal readonly object value;

    /// <summary>
    /// This stub has only the long overload, while Firebase's Parameter also takes string and
    /// double values.
    /// </summary>
    public Parameter(string parameterName, long parameterValue) => (name, value) = (parameterName, parameterValue);
}
