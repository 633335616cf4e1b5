/*
 * Fetches the incentive list once per instance, keeps it sorted by id from high to low and picks
 * at most one entry for a spot. Per-entry counters stored in PlayerPrefs drive the choice.
 * Construction starts the request, and Judge returns false until the reply has set the list. A
 * judgment checks spot, language, the active flag, the date range, the first-view count, the last
 * flag and the interval, then tells every listener event the outcome. Last marks an entry so that
 * entries with last set stop passing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    public class Incentive
    {
        public static Incentive DefaultIncentive { get; private set; }

        /// <summary>
        /// IncentiveController reads this shared instance. Each call replaces it and starts a new
        /// request, and the new instance's list stays null until that reply arrives.
        /// </summary>
        public static void SetDefaultIncentive(Action<IncentiveJson> result = null)
        {
            DefaultIncentive = new Incentive(result);
        }

        string Url
        {
            get { return JALNEDOR.Url.Incentive("GetIncentiveList"); }
        }

        public List<IncentiveDto> IncentiveDtoList { get; private set; }

        const string _key = "JALNEDOR.Incentive.IncentiveDto.Judge.";

        public Incentive(Action<IncentiveJson> result)
        {
            // The callback runs later, on the JsonThread coroutine, so IncentiveDtoList is null
            // right after construction.
            GetIncentiveList((jo) =>
            {
                // If the request fails, jo is null and the list stays null.
                this.IncentiveDtoList = jo != null ? jo.incentiveList : null;

                if (this.IncentiveDtoList != null)
                {
                    // y.id - x.id sorts in descending order: ids 3, 7, 5 become 7, 5, 3, which
                    // sets the order the spot loop visits.
                    this.IncentiveDtoList.Sort((x, y) => y.id - x.id);
                }

                if (result != null)
                {
                    result(jo);
                }
            });
        }

        JsonController GetIncentiveList(Action<IncentiveJson> result = null)
        {
            return new JsonController(this.Url).Start<IncentiveJson>(result);
        }


        /// <summary>
        /// Returns null for a null entry. For id 5, spot 2 and add "intervalKey" the key is
        /// "JALNEDOR.Incentive.IncentiveDto.Judge.,id:5,spot:2.intervalKey", so a server-side
        /// change of id or spot starts that entry's counters from zero.
        /// </summary>
        public string GetKey(IncentiveDto incentiveDto, string add = null)
        {
            if (incentiveDto == null)
            {
                return null;
            }

            var key = _key + ",id:" + incentiveDto.id + ",spot:" + incentiveDto.spot;

            if (!string.IsNullOrEmpty(add))
            {
                key += "." + add;
            }

            return key;
        }

        /// <summary>
        /// ConvertAll builds a new list, so the null removal in the main overload trims that copy
        /// and leaves the caller's serialized list as it was.
        /// </summary>
        public bool Judge(int spot, out IncentiveDto incentiveDto, List<IncentiveEventBase> incentiveEventList, IncentiveController incentiveController)
        {
            return Judge(spot, out incentiveDto, incentiveEventList.ConvertAll(a => (IIncentiveEvent)a), incentiveController);
        }

        public bool Judge(int spot, out IncentiveDto incentiveDto)
        {
            // Runs the full judgment with no listeners and a new IncentiveController passed as the
            // controller argument.
            return Judge(spot, out incentiveDto, new List<IIncentiveEvent>(), new IncentiveController());
        }

        /// <summary>
        /// 該当の[IncentiveDto]を見つけて該当イベントの動作を固定。そして判定
        /// </summary>
        public bool Judge(int spot, out IncentiveDto incentiveDto, List<IIncentiveEvent> incentiveEventList, IncentiveController incentiveController)
        {
            var judge = false;
            incentiveDto = null;

            // Holds at most one entry, because the loop breaks after the first entry that passes.
            var judgeInvoke = new List<IncentiveDto>();

            // The finally block also runs on the early return for a null list and when a date in
            // an entry fails to parse. In both cases the listeners are told false before the
            // method returns or the exception propagates.
            try
            {
                if (this.IncentiveDtoList == null)
                {
                    return judge;
                }

                for (int i = 0; i < this.IncentiveDtoList.Count; i++)
                {
                    if(this.IncentiveDtoList[i] == null)
                    {
                        continue;
                    }

                    if(!this.IncentiveDtoList[i].JudgeLanguage())
                    {
                        continue;
                    }

                    if (this.IncentiveDtoList[i].spot != spot)
                    {
                        continue;
                    }

                    // Matching entries are judged newest first, up to the first that passes, so only
                    // the entry returned moves its counters on.
                    if(!Judge(this.IncentiveDtoList[i]))
                    {
                        continue;
                    }

                    // この時点ではまだ実行せず、最も優先度の高い物を実行する
                    judgeInvoke.Add(IncentiveDtoList[i]);
                    break;
                }
            }
            finally
            {
                if(judgeInvoke != null && judgeInvoke.Count != 0)
                {
                    incentiveDto = judgeInvoke[0];
                    // 一つ目だけ
                    judge = true;
                }

                if(incentiveEventList != null)
                {
                    // Removes nulls from the end backward so that removing one does not shift the
                    // indices still to be visited.
                    for(var i = incentiveEventList.Count - 1; i >= 0; i--)
                    {
                        if(incentiveEventList[i] == null)
                        {
                            incentiveEventList.RemoveAt(i);
                          
                        }
                    }

                    for (var i = 0; i < incentiveEventList.Count; i++)
                    {
                        // Every listener receives the same result and the controller, whether or
                        // not an entry was chosen.
                        incentiveEventList[i].OnJudge(judge, incentiveController);
                    }
                }
            }

            return judge;
        }

        /// <summary>
        /// 判定条件 
        /// </summary>
        bool Judge(IncentiveDto incentiveDto)
        {
            if (incentiveDto == null)
            {
                return false;
            }

            if (!incentiveDto.active)
            {
                return false;
            }

            if (!incentiveDto.JudgeLanguage())
            {
                return false;
            }

            // 条件判定
            if (incentiveDto.start != null)
            {
                // DateTime.Parse reads the text in the current culture and compares it with local
                // time. A null start skips the check, but an empty or malformed string throws
                // FormatException out of the public Judge.
                DateTime start = DateTime.Parse(incentiveDto.start);

                if (start > DateTime.Now)
                {
                    return false;
                }
            }

            if (incentiveDto.end != null)
            {
                DateTime end = DateTime.Parse(incentiveDto.end);

                if (end < DateTime.Now)
                {
                    return false;
                }
            }

            // 回り続けたいので最後に判定
            // この時点でfirstView回数表示している
            var firstViewKey = GetKey(incentiveDto, "firstViewKey");
            // This counter grows only on calls that get this far. With firstView 2, the first two
            // such calls store 1 and 2 and return false, and from the third call on the later
            // checks decide. With firstView 0 the counter is never written.
            var now = PlayerPrefs.GetInt(firstViewKey, 0);

            if (now < incentiveDto.firstView)
            {
                now++;
                PlayerPrefs.SetInt(firstViewKey, now);
                PlayerPrefs.Save();

                return false;
            }

            var lastKey = GetKey(incentiveDto, "lastKey");
            // Last() sets this value to 1, but it blocks the entry only when the entry's own last
            // flag is true.
            var lastPrefs = PlayerPrefs.GetInt(lastKey, 0);

            // 最後の判定
            if (lastPrefs == 1 && incentiveDto.last)
            {
                // 最終判定
                return false;
            }

            // intervalKey counts calls since the last pass. lastIntervalKey holds the count stored
            // at that pass, which is always 1 because the count restarts at 1 there.
            var intervalKey = GetKey(incentiveDto, "intervalKey");
            var intervalKeyValue = PlayerPrefs.GetInt(intervalKey, 0);
            var lastIntervalKey = GetKey(incentiveDto, "lastIntervalKey");
            var lastIntervalKeyValue = PlayerPrefs.GetInt(lastIntervalKey, 0);

            // 初見用
            if (incentiveDto.interval == 0)
            {
                return true;
            }

            // 一度だけなら
            if (incentiveDto.interval == -1)
            {
                // -2 marks that the single showing has happened. The entry then fails on every
                // later call until the stored key is removed.
                if (intervalKeyValue == -2)
                {
                    return false;
                }
                else
                {
                    PlayerPrefs.SetInt(intervalKey, -2);
                    PlayerPrefs.Save();

                    return true;
                }
            }
            // 最初は0なので判定スルー。count!=0でもはじく
            var judgeInterval = intervalKeyValue == 0 || intervalKeyValue - lastIntervalKeyValue == incentiveDto.interval;

            if (judgeInterval)
            {
                intervalKeyValue = 0;
            }

            intervalKeyValue++;

            // 記録
            if (judgeInterval)
            {
                PlayerPrefs.SetInt(lastIntervalKey, intervalKeyValue);
            }

            PlayerPrefs.SetInt(intervalKey, intervalKeyValue);
            PlayerPrefs.Save();

            return judgeInterval;
        }

        /// <summary>
        /// Records the mark under the entry's lastKey and saves it. A null entry is ignored. The
        /// mark only matters for entries whose last flag is true.
        /// </summary>
        public void Last(IncentiveDto incentiveDto)
        {
            if (incentiveDto == null)
            {
                return;
            }

            // 最後判定させるか
            var key = GetKey(incentiveDto, "lastKey");
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Builds a multi-line text of every entry with its four stored counters for logging. It
        /// reads PlayerPrefs but writes nothing.
        /// </summary>
        public string ToStringAll()
        {
            if (this.IncentiveDtoList == null)
            {
                return "IncentiveDtoList : null";
            }

            if (this.IncentiveDtoList.Count == 0)
            {
                return "IncentiveDtoList.Count : 0";
            }

            var msg = string.Empty;

            for (int i = 0, count = IncentiveDtoList.Count; i < count; i++)
            {
                var dto = IncentiveDtoList[i];
                msg += "\n[" + i + "] ";

                if (dto == null)
                {
                    msg += "{ null },";
                    continue;
                }

                msg += "{" +
                    "\n\tid : " + dto.id + "," +
                    "\n\tspot : " + dto.spot + "," +
                    "\n\tactive : " + dto.active + "," +
                    "\n\tlanguage : " + dto.language + "," +
                    "\n\tfirstView : " + dto.firstView + "," +
                    "\n\tlast : " + dto.last + "," +
                    "\n\tinterval : " + dto.interval + "," +
                    "\n\tincentiveType : " + dto.incentiveType + "," +
                    "\n\tincentiveVolume : " + dto.incentiveVolume + "," +
                    "\n\ttitle : " + dto.title + "," +
                    "\n\tmessage : " + dto.message + "," +
                    "\n\ttextOk : " + dto.textOk + "," +
                    "\n\ttextNg : " + dto.textNg + "," +
                    "\n\timageName : " + dto.imageName + "," +
                    "\n\turl : " + dto.url + "," +
                    "\n\tappVer : " + dto.appVer + "," +
                    "\n\tstart : " + dto.start + "," +
                    "\n\tend : " + dto.end + "," +
                    "\n\tfirstViewKey : " + PlayerPrefs.GetInt(GetKey(dto, "firstViewKey"), 0) + "," +
                    "\n\tlastKey : " + PlayerPrefs.GetInt(GetKey(dto, "lastKey"), 0) + "," +
                    "\n\tintervalKey : " + PlayerPrefs.GetInt(GetKey(dto, "intervalKey"), 0) + "," +
                    "\n\tlastIntervalKey : " + PlayerPrefs.GetInt(GetKey(dto, "lastIntervalKey"), 0) + "," +
                "\n}" + ",";
            }

            return msg;
        }
    }
}
