/*
 * Base reply shape that every typed JsonController request deserializes into.
 */
namespace JALNEDOR.Json2
{
    public class JsonBase
    {
        public string error;
        public string serverDateTime;
    }
}
