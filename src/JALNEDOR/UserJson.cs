/*
 * Server reply wrapping one user record; building it through the constructor zeroes the user's id
 * and needs a non-null user.
 */
using System;
using JALNEDOR.Json2;

namespace JALNEDOR
{
    /// <summary>ユーザー</summary>
    [Serializable]
    public class UserJson : JsonBase
    {
        /// <summary>ユーザー</summary>
        public UserDto user;

        //コンストラクタ
        public UserJson(UserDto user)
        {
            this.user = user;
            //常にユーザーはIDリセット
            this.user.id = 0;
        }
    }
}
