using System;

namespace JALNEDOR
{
    /// <summary>ユーザー</summary>
    [Serializable]
    public class UserDto
    {
        /// <summary>ID</summary>
        public int id;

        /// <summary>ユーザー固有ID</summary>
        public string generateId;

        /// <summary>公開用ユーザーID</summary>
        public string publicId;

        /// <summary>言語</summary>
        public string language;

        /// <summary>ユーザー名</summary>
        public string name;

        /// <summary>紹介者経路種類</summary>
        public string referrerType;

        /// <summary>登録日時</summary>
        public DateTime insertDateTime;

        /// <summary>登録日付</summary>
        public DateTime insertDate;

        /// <summary>更新日時</summary>
        public DateTime updateDateTime;

        /// <summary>更新日付</summary>
        public DateTime updateDate;

        /// <summary>アプリバージョン</summary>
        public string appVer;

        /// <summary>デバイスモデル</summary>
        public string model;
    }
}
