namespace JALNEDOR.Twitter
{
    /// <summary>HTTP verbs; the name upper-cased is the request method.</summary>
    public enum HttpRequestType
    {
        Get,
        Post,
    }
}
