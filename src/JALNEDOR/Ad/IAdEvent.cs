namespace JALNEDOR.Ad
{
    /// <summary>
    /// Ad callbacks, raised by the views and passed on by AdLauncher to its listeners.
    /// </summary>
    public interface IAdEvent
    {
        void OnAdLoaded(params object[] args);
        void OnAdFailedToLoad(params object[] args);
        void OnAdOpening(params object[] args);
        void OnAdClosed(params object[] args);
        void OnAdLeavingApplication(params object[] args);
        void OnAdRewarded(params object[] args);
    }
}
