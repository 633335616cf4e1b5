/*
 * Logs the serialized title as a screen view every time the component is enabled, unless onEnable
 * is cleared.
 */
namespace JALNEDOR
{
    using UnityEngine;

    public class GoogleAnalyticsScreen : MonoBehaviour
    {
        [SerializeField]
        string title = "Title";

        [SerializeField]
        bool onEnable = true;

        void OnEnable()
        {
            if (onEnable)
            {
                GoogleAnalytics.LogScreen(title);
            }
        }
    }
}
