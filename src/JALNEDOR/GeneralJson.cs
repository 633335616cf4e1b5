/*
 * General-list reply: JsonBase plus the list of GeneralDto rows.
 */
using System.Collections.Generic;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    [System.Serializable]
    public class GeneralJson : JsonBase
    {
        public List<GeneralDto> generalList; //LIst型のオブジェクト
    }
}
