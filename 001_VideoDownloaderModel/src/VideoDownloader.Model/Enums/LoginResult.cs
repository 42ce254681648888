/*
 * Login outcomes, separating a wrong account from an unavailable video and from failures.
 */
namespace VideoDownloader.Model.Enums
{
    public enum LoginResult
    {
        Success,
        IncorrectAccount,   
        CorrectAccountVideoUnavailable, 
        ServerError,
        ApplicationError
    }
}
