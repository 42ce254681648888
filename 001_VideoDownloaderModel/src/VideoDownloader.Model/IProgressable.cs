/*
 * Exposes a progress value, estimated remaining time and a change event.
 */
using System;

namespace VideoDownloader.Model
{
    public interface IProgressable
    {
        event ProgressChangedEventHandler ProgressChanged;

        double Progress { get; }
        TimeSpan EstimatedTime { get; }
    }
}
