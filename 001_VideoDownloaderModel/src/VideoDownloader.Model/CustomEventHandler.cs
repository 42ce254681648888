/*
 * Delegate signatures for progress, state and completion events, each taking a sender and its
 * matching event-args type.
 */
using VideoDownloader.Model.CustomEventArgs;

namespace VideoDownloader.Model
{
    public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);

    public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
}
