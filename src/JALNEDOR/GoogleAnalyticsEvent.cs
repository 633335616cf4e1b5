/*
 * Sends the serialized event name and description as an analytics event on every OnClick call, and
 * also each time the component is enabled when _onEnable is set.
 */
namespace JALNEDOR
{
    using UnityEngine;

    public class GoogleAnalyticsEvent : MonoBehaviour
    {
        [SerializeField]
        bool _onEnable;

        [SerializeField]
        string _eventName = "Click";

        [SerializeField]
        string _description = string.Empty;

        void OnEnable()
        {
            if (_onEnable)
            {
                GoogleAnalytics.LogEvent(_eventName, _description);
            }
        }

        public void OnClick()
        {
            GoogleAnalytics.LogEvent(_eventName, _description);
        }
    }
}
