/*
 * Holds a raw unsigned error code and maps it to a message category.
 */
using VideoDownloader.Model.Enums;

namespace VideoDownloader.Model.Errors
{
    public interface IError
    {
        uint Error { get; set; }

        ErrorMessageCategory GetMessageCategory();
    }
}
