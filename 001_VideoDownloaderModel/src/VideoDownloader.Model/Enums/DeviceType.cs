/*
 * Either an Apple device or None; AppleDevice, not None, is the zero default.
 */
namespace VideoDownloader.Model.Enums
{
    public enum DeviceType
    {
        AppleDevice,
        None
    }
}
