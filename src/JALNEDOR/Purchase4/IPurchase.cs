namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// A purchase or product load, handed to its success and failure callbacks.
    /// </summary>
    public interface IPurchase
    {
    }
}
