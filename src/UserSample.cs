/*
 * Starts the user session: it registers when no generateId is stored, otherwise logs in, and keeps
 * the returned user record in userDto.
 */
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Json2;
using JALNEDOR.Twitter;

public class UserSample : MonoBehaviour
{
    public UserDto userDto;

    void Start()
    {
        var user = new User();
        if(string.IsNullOrEmpty(user.GenerateId)) {
            user.Register(userJson => {
                userDto = userJson.user;

            });
        }
        else{
            user.Login(userJson => {
                userDto = userJson.user;

            });
        }

    }
}
