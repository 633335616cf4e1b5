/*
 * Account reply: JsonBase plus an account record and the login and exists flags.
 */
using JALNEDOR.Json2;

namespace JALNEDOR
{
    [System.Serializable]
    public class AccountJson : JsonBase
    {
        public AccountDto account;
        public bool login;
        public bool exists;
    }
}
