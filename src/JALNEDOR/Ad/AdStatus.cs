namespace JALNEDOR.Ad
{
    /// <summary>
    /// State of an ad view or of the ad list; None is the state before any load.
    /// </summary>
    public enum AdStatus
    {
        None,
        Loading,
        Loaded,
        FailedToLoad,
        Show,
    }
}
