/*
 * Declares the event delegates and interfaces through which a task reports its current action and
 * changes in size. Listeners subscribe to ActionChanged or SizeChanged and receive the sender with
 * matching event args.
 */
using AlvaLin;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using MyDownloader.Core;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Interfaces;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.ActionParameters;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Parsing;

namespace VideoDownloader.Model
{
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
    public delegate void ActionChangedEventHandler(object sender, TaskActionEventArgs e);

    public interface IMultipleActions
    {
        /// <summary>
        /// Read alongside ActionChanged, which signals when this value moves to another action.
        /// </summary>
        TaskAction CurrentAction { get; }
        event ActionChangedEventHandler ActionChanged;
    }

    /// <summary>
    /// Kept apart from IMultipleActions, so a type can report size changes without exposing
    /// actions.
    /// </summary>
    public interface ISizeChanged
    {
        event SizeChangedEventHandler SizeChanged;
    }
}
