namespace VideoDownloader.Common.Features
{
    /// <summary>
    /// A feature that depends on the state of the purchase
    /// </summary>
    public interface IBusinessFeature
    {
        bool IsApplicable();
    }
}
