using System;

namespace JALNEDOR.Twitter
{
    /// <summary>The media upload's answer.</summary>
    [Serializable]
    public class Media
    {
        public string media_id_string;
    }
}
