/*
 * Requests the general list with no parameters and passes the optional callback to
 * JsonController.Start, returning the controller.
 */
using System;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    /// <summary>
    /// ゲームバランス調整
    /// </summary>
    public class General
    {
        /// <summary>
        /// 一括取得
        /// </summary>
        /// <param name="result">コールバック</param>
        public JsonController GetGeneralList(Action<GeneralJson> result = null)
        {
            return new JsonController(Url.General("GetGeneralList")).Start(result);
        }
    }
}
