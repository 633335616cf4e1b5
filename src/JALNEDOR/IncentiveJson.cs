/*
 * Reply shape of the incentive list request, including the shared error fields.
 */
using System;
using System.Collections.Generic;

namespace JALNEDOR
{
    using JALNEDOR.Json2;

    [Serializable]
    public class IncentiveJson : JsonBase
    {
        public List<IncentiveDto> incentiveList;
    }
}
