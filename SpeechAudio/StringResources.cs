namespace StringResources
{
    /// <summary>
    /// Where the speech engine keeps its strings, hidden from a reader. They are not given
    /// here: every number gives an empty string.
    /// </summary>
    class Strings
    {
        public static string HJwc7ix3Q(int pIndex)
        {
            return string.Empty;
        }
    }
}
