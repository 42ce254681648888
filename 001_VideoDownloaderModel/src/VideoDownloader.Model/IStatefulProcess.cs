/*
 * Reports the current State and IError, raising events on state changes and on completion.
 */
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model
{
    public interface IStatefulProcess : IPlayable
    {
        event StateChangedEventHandler StateChanged;
        event CompletedEventHandler Completed;

        State State { get; }
        IError Error { get; }
    }
}
