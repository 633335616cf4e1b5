namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// Why a receipt check did not reach a server answer.
    /// </summary>
    public enum CheckReceiptErrorType
    {
        MarketNotIncluded,
        CommunicationError,
    }
}
