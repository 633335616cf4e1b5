using System;

namespace JALNEDOR
{
    [Serializable]
    public class AccountDto
    {
        /// <summary>
        /// Assigned by the server table.
        /// </summary>
        public int id;           //Tableに付与
        public int userId;       //どのUserと結びつくか？
        public string name;      //アカウント名 (任意)
        public string password;  //パスワード　(任意)
    }
}
