/*
 * Tracks one background history search. It enables cancellation on the given BackgroundWorker.
 * When the work completes without cancellation, it stores the hit list in Result and calls the
 * optional handler with itself. A run that ended with an error leaves Result null. A cancelled run
 * leaves Result unchanged and calls no handler. The finalizer cancels a search that is still
 * running.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace VideoDownloader.Model.History
{
    public class SearchWorker
    {
        private BackgroundWorker _worker;
        private CompletedEventHandler _completedHandler;
        private List<HistoryItem> _result;

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            if (!args.Cancelled)
            {
                _result = args.Error == null ? args.Result as List<HistoryItem> : null;
                if (_completedHandler != null)
                {
                    _completedHandler(this);
                }
            }
        }

        internal SearchWorker(BackgroundWorker worker, CompletedEventHandler completedHandler)
        {
            _completedHandler = completedHandler;
            _worker = worker;
            _worker.WorkerSupportsCancellation = true;
            _worker.RunWorkerCompleted += OnWorkerCompleted;
        }

        ~SearchWorker()
        {
            Cancel();
        }

        /// <summary>
        /// Has no effect once the worker is idle.
        /// </summary>
        public void Cancel()
        {
            if(!IsWorking)
            {
                return;
            }
            _worker.CancelAsync();
        }

        public List<HistoryItem> Result
        {
            get
            {
                return _result;
            }
        }
        public bool IsWorking
        {
            get
            {
                return _worker.IsBusy;
            }
        }

        public delegate void CompletedEventHandler(SearchWorker sender);

    }


}
