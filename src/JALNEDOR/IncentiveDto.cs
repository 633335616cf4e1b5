using System;
using UnityEngine;

namespace JALNEDOR
{
    /// <summary>
    /// One server entry, filled through JSON deserialization; field names must match the JSON keys.
    /// </summary>
    [Serializable]
    public class IncentiveDto
    {
        // id
        public int id;

        // 配置箇所
        public int spot;

        // 表示するかどうか
        public bool active;

        // 表示言語  
        // 頭に[!](not)をつけると指定言語以外を判定
        // 指定言語を無視する場合は指定なし
        // 複数指定する場合はカンマ区切り(id:34～)
        // [!japanese,!unknown]等
        public string language;

        // 最初の何回目以降に発動するか
        // 0は判定をスルー
        public int firstView;

        // 一度だけの表示かどうか
        public bool last;

        // 表示するインターバル
        // 0→判定スルー
        //-1→一度だけ
        // 1以上の数字を指定
        public int interval;

        // インセンティブの種類
        public int incentiveType;

        // インセンティブの量
        public int incentiveVolume;

        // ダイアログに表示するタイトル
        public string title;

        // 画像名
        public string imageName;

        // ダイアログに表示するメッセージ
        public string message;

        // ダイアログに表示するボタンの表示
        // a1 よく分からない的な表示
        // a2 シンプルにOK/Cancel
        // a3 面白かったのでもっと見たい「続けて見る」
        // a4 どうでもいいので表示したくない「友達に共有する/後で//わない」
        // a5 要望やレポートで大喜利「飼い主にご報告する/気が向いたら」
        // a6 高評価で稼がせて「高評価する/いやだ」
        // a7 シンプルにYesNo
        public string textOk;

        /// <summary>
        /// Label for the cancel button of the dialog.
        /// </summary>
        public string textNg;

        // ダイアログが押された時に飛ばすURL
        public string url;

        // 表示対象のアプリケーションのバージョン
        public string appVer;

        // 表示開始日
        public string start;

        // 表示終了日
        public string end;

        /// <summary>
        /// 判別
        /// </summary>
        public bool JudgeLanguage()
        {
            // When no language is given, every language matches.
            if (string.IsNullOrEmpty(language))
            {
                return true;
            }

            // 小文字に統一
            var spArray = language.ToLower()
                .Replace(" ", string.Empty)
                .Replace("　", string.Empty)
                .Split(',');

            var currentLanguage = Application.systemLanguage.ToString().ToLower()
                    .Replace(" ", string.Empty)
                    .Replace("　", string.Empty);

            var includeCount = 0;

            for(var i = 0; i < spArray.Length; i++)
            {
                var spLanguage = spArray[i];

                if (string.IsNullOrEmpty(spLanguage))
                {
                    continue;
                }

                // include is true for entries without a '!' prefix. The first entry that names the
                // current language decides the result: true for an include, false for an exclusion.
                var include = spLanguage[0] != '!';

                if (include)
                {
                    includeCount++;
                }

                // Whole-name match, with or without the '!' of an exclusion.
                if (spLanguage.TrimStart('!') == currentLanguage)
                {
                    return include;
				}
			}

            // No entry matched. The result is true only when the list had no include entries, that
            // is, it held exclusions only.
            return includeCount == 0;
		}
	}
}
