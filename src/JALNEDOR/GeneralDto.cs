using System;

namespace JALNEDOR
{
    /// <summary>
    /// ゲームバランス調整
    /// </summary>
    [System.Serializable]
    public class GeneralDto
    {
        public enum GeneralId { Announce = 1, Exit = 2, Evaluation_J = 3, Evaluation_E = 4, Interstitial = 5 }
        public int id;          //TableのID
        /// <summary>
        /// Rows can be switched off without deleting them.
        /// </summary>
        public bool active;     //利用できるかしないか (キャンペーンなどで使用)
        public int int1;        //数値1 (整数)
        public int int2;        //数値2 (整数)
        public int int3;        //数値3 (整数)
        public int int4;        //数値4 (整数)
        public int int5;        //数値5 (整数)
        public string string1;  //URL・文章使用
        public string string2;  //URL・文章使用
        public string string3;  //URL・文章使用
        public string string4;  //URL・文章使用
        public string string5;  //URL・文章使用
        public string common;   //どのような用途かを表記する用
        /// <summary>
        /// Ten-digit Unix time in seconds, stored as a string.
        /// </summary>
        public string start;    //運営開始日時(UnixTimeで保存 10桁)
        public string end;      //運営終了日時(UnixTimeで保存 10桁)

    }
}
