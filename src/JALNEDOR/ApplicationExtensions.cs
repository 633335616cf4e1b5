/*
 * Compares dotted version strings part by part as integers. It returns 1, 0 or -1 for the order,
 * and -2 when any compared part fails to parse.
 */
using UnityEngine;

/// <summary>
/// バージョの比較評価
/// </summary>
namespace JALNEDOR
{
    public static class ApplicationExtensions
    {
        /// <summary>バージョンの比較</summary>
        /// <param name="target">比較対象</param>
        /// <param name="compare">比較値</param>
        /// <returns>
        /// bool -> int
        /// true(0) -> 同じ、
        /// false(1) -> target > compare、
        /// false(-1) -> target < compare、
        /// false(-2) -> Exception
        /// </returns>
        public static int CompareVersion(string target, string compare)
        {
            try
            {
                //null
                var targetEmpty = string.IsNullOrEmpty(target);
                var compareEmpty = string.IsNullOrEmpty(compare);

                //nullの時
                if (targetEmpty && !compareEmpty)
                {
                    // Null and empty count as the lowest version: empty against "1.0" gives -1,
                    // and two empties are equal.
                    return -1;
                }
                if (!targetEmpty && compareEmpty)
                {
                    return 1;
                }
                if (targetEmpty && compareEmpty)
                {
                    return 0;
                }

                //リストに分解
                var targets = target.Split('.');
                var compares = compare.Split('.');

                //長さを保存
                var targetLength = targets.Length;
                var compareLength = compares.Length;

                // Only the shorter length is walked, so "1.2.10" against "1.2.9" stops at 10 > 9
                // and returns 1, a numeric rather than a text order.
                var max = targetLength > compareLength ? compareLength : targetLength;

                //評価
                for (var i = 0; i < max; i++)
                {
                    // int.Parse throws on a part such as "a" or on one beyond int range, and the
                    // catch turns that into -2; parts past the shorter length are never parsed.
                    var targetVersion = int.Parse(targets[i]);
                    var compareVersion = int.Parse(compares[i]);

                    //大きかったら true
                    if (targetVersion > compareVersion)
                    {
                        return 1;
                    }
                    //小さかったら false
                    if (targetVersion < compareVersion)
                    {
                        return -1;
                    }
                }

                //同じだった時
                if (targetLength == compareLength)
                {
                    return 0;
                }

                //大きかったら true
                if (targetLength > compareLength)
                {
                    // When all shared parts match, the longer string wins, so "1.2.0" is later
                    // than "1.2".
                    return 1;
                }

                //小さかったら false
                return -1;
            }
            catch
            {
                return -2;
            }
        }
    }
}
