/*
 * Holds each Twitter endpoint as one static instance with a private constructor, so callers can
 * use only the listed addresses.
 */
namespace JALNEDOR.Twitter
{
    /// <summary>Twitter REST endpoints.</summary>
    public class Api
    {
        public static readonly Api MediaUpload = new Api("https://upload.twitter.com/1.1/media/upload.json");

        readonly string _value;

        Api(string value)
        {
            _value = value;
        }

        public string GetValue()
        {
            return _value;
        }
    }
}
