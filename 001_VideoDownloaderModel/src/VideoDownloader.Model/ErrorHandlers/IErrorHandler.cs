/*
 * Turns a raw unsigned error code into an IError object.
 */
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.ErrorHandlers
{
    public interface IErrorHandler
    {
        IError ParseError(uint error);
    }
}
