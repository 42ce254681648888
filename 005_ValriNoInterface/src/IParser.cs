/*
 * Contract with Open, Cancel and Close calls that exposes completion state, a uint error code, the
 * current SiteID and an AbstractInfo.
 */
namespace AlvaLin
{
    public interface IParser
    {
        void Open();
        void Cancel();
        void Close();
        uint Error { get; }

        bool isCompleted { get; }
        SiteID CurrentSite { get; }
        AbstractInfo MediaInfo { get; }
    }
}
