/*
 * Starts a device user on launch and forwards account requests for the inspector name and
 * password. When the user has no GenerateId yet, it registers; otherwise it logs in.
 */
using UnityEngine;

public class AccountSample : MonoBehaviour
{
    JALNEDOR.User _user = new JALNEDOR.User();
    JALNEDOR.Account _account = new JALNEDOR.Account();
    [SerializeField] string _name = "name";
    [SerializeField] string _password = "password";

    void Start()
    {
        if (string.IsNullOrEmpty(_user.GenerateId))
        {
            _user.Register();
        }
        else
        {
            _user.Login();
        }
    }

    public void GetAccount()
    {
        // None of these calls passes a callback, so the server replies are not used here.
        _account.GetAccount<JALNEDOR.AccountJson>(_user.GenerateId, _name);
    }

    public void SignUp()
    {
        _account.SignUp<JALNEDOR.AccountJson>(_user.GenerateId, _name, _password);
    }


    public void Login()
    {
        _account.Login<JALNEDOR.AccountJson>(_user.GenerateId, _name, _password);
    }
}
