/// <summary>
/// Localized texts by id, with string.Format arguments.
/// </summary>
public static class UtilLocal
{
    //-----------------------------------------------------------------------
    public static string Get(int id)
    {
        // The params overload below formats this text.
        return SingletonMonoBehaviour<LocalManager>.Instance.Get(id);
    }

    //-----------------------------------------------------------------------
    public static string Get(int id, params object[] args)
    {
        // Fills {0}, {1} from args in order; an index past the end of args throws FormatException.
        return string.Format(Get(id), args);
    }
}
