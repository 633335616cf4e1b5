/*
 * Registers a new user when no generateId is stored, otherwise logs in. In both cases it then
 * sends the referrer type with the user's generateId.
 */
using UnityEngine;

public class ReferrerSample : MonoBehaviour
{
    private void Start()
    {
        var user = new JALNEDOR.User();
        var generateId = user.GenerateId;

        if (string.IsNullOrEmpty(generateId))
        {
            user.Register
            (
                (json) =>
                {
                    // The referrer is sent inside this callback because the ID only exists once
                    // registration replies.
                    generateId = json.user.generateId;

                    var referrer = new JALNEDOR.Referrer();
                    referrer.SendReferrerTypeUser(generateId);
                }
            );
        }
        else
        {
            user.Login(null);

            var referrer = new JALNEDOR.Referrer();
            referrer.SendReferrerTypeUser(generateId);
        }
    }
}
