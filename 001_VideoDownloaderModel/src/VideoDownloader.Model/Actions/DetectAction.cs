/*
 * Runs the detection of one playlist item as an item of a queue. Start, or the first Continue,
 * queues Detect on a thread-pool thread. Detect opens the item with the detector, waits for it to
 * complete, collects its links through LinksCreatorVisitor and sends the link of the selected
 * quality with Completed. QueueItemCompleted is raised at every end of Detect, including errors
 * and stops, so the queue can take its next item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlvaLin;
using VideoDownloader.Model.ActionParameters;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.Subtasks;

namespace VideoDownloader.Model.Actions
{
    /// <summary>
    /// Probes the links of a playlist item and picks the one of the playlist's quality; waits in the detections queue
    /// </summary>
    public class DetectAction : IAction, IQueueItem
    {
        private readonly DetectActionParameters _parameters;
        private readonly IDetector _detector = new Detector();
        private State _state = State.Initialized;
        private IError _error;

        public DetectAction(DetectActionParameters parameters)
        {
            _parameters = parameters;
        }

        public event StateChangedEventHandler StateChanged;
        public event CompletedEventHandler Completed;
        public event ProgressChangedEventHandler ProgressChanged;
        public event ActionChangedEventHandler ActionChanged;
        public event QueueItemCompletedEventHandler QueueItemCompleted;
        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

        /// <summary>
        /// Each assignment raises StateChanged with the current _error, so an error must be stored
        /// before the state is set, as Detect does.
        /// </summary>
        public State State
        {
            get { return _state; }
            private set
            {
                _state = value;
                var handler = StateChanged;
                if (handler != null)
                    handler(this, new StateChangedEventArgs(value, _error));
            }
        }

        public IError Error
        {
            get { return _error; }
        }

        public double Progress
        {
            get { return 0; }
        }

        public TimeSpan EstimatedTime
        {
            get { return TimeSpan.Zero; }
        }

        public List<string> TempPathes
        {
            get { return new List<string>(); }
        }

        public TaskAction CurrentAction
        {
            get { return TaskAction.Detect; }
        }

        public int WorkingTasksCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Starts from any state; the state already reads Working while the detection waits on the
        /// thread pool.
        /// </summary>
        public void Start(object parameters)
        {
            State = State.Working;
            ThreadPool.QueueUserWorkItem(_ => Detect());
        }

        /// <summary>
        /// Only marks the item Stopped; Detect reads the state once the detector has completed and
        /// then skips Completed.
        /// </summary>
        public void Stop()
        {
            if (_state != State.Finished && _state != State.Error)
                State = State.Stopped;
        }

        public void Restart()
        {
            _error = null;
            Start(null);
        }

        /// <summary>
        /// Only relabels the state; an item that was never started stays Initialized, so a later
        /// Continue starts it.
        /// </summary>
        public void Wait()
        {
            if (_state != State.Initialized)
                State = State.Waiting;
        }

        /// <summary>
        /// Returns 0 for a negative count or a state other than Initialized or Waiting, else 1. A
        /// Waiting item is only set back to Working, because its detection was already queued.
        /// </summary>
        public int Continue(int count)
        {
            if (count < 0 || (_state != State.Initialized && _state != State.Waiting))
                return 0;
            var initialized = _state == State.Initialized;
            State = State.Working;
            if (initialized)
                ThreadPool.QueueUserWorkItem(_ => Detect());
            return 1;
        }

        private void Detect()
        {
            var videoInfo = _parameters.VideoInfo;
            _detector.Open(videoInfo, DetectMode.auto);
            // Blocks this pool thread, checking every 100 ms, until the detector reports
            // completion.
            while (!_detector.isCompleted)
                Thread.Sleep(100);

            // The duration in seconds from the info is passed to the visitor, e.g. an m_duration
            // of 90 gives 1:30.
            var linksCreator = new LinksCreatorVisitor(TimeSpan.FromSeconds(videoInfo.m_duration));
            videoInfo.Visit(linksCreator);
            var links = linksCreator.Links ?? new List<Link>();
            // A stop during detection ends without an error; only an empty link list in an item
            // that was not stopped becomes a NoLinks error.
            if (!links.Any() || _state == State.Stopped)
            {
                if (_state != State.Stopped)
                {
                    _error = new DetectError(DetectError.NoLinks);
                    State = State.Error;
                }
                OnQueueItemCompleted();
                return;
            }
            // Falls back to the greatest link by Link's own ordering when no link matches the
            // selected quality.
            var link = PlaylistQualitySelector.GetLinkByQuality(_parameters.SelectedQuality, links, linksCreator.AudioLink) ?? links.Max();
            State = State.Finished;
            var handler = Completed;
            if (handler != null)
                handler(this, new CompletedEventArgs(new ResultParameters { Info = link.DownloadInfo, AbstractInfo = videoInfo }));
            OnQueueItemCompleted();
        }

        private void OnQueueItemCompleted()
        {
            var handler = QueueItemCompleted;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
