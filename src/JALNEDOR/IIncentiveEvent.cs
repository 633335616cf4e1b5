namespace JALNEDOR
{
    /// <summary>
    /// Told by Incentive whether its entry was judged to show.
    /// </summary>
    public interface IIncentiveEvent
    {
        void OnJudge(bool judge, IncentiveController incentiveController);
    }
}
