/*
 * Fetches the general list at start and logs either Success or the returned error text.
 */
using UnityEngine;

public class GeneralSample : MonoBehaviour
{
    void Start()
    {
        new JALNEDOR.General().GetGeneralList((json) => {
                Debug.Log(string.IsNullOrEmpty(json.error) ? "Success" : json.error);
        });
    }
}
